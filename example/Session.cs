using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Scrpts.Game_Level;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace Example
{
    /// <summary>
    /// The host's part: runs the frames and turns typed commands into the input the engine would deliver.
    /// </summary>
    public sealed class Session
    {
        /// <summary>
        /// Frames run after each command, enough for the game's coroutines to settle.
        /// </summary>
        public const int SettleFrames = 16;

        public const string Help =
            "commands: help | click NAME | click level N | key escape | arrows X Y | wheel N | choose NAME VALUE\n" +
            "          drag FROM X Y TO X Y | select C X Y | show | frames N | quit\n" +
            "containers: grid, backpack, shop, palette (editor); cells are X (column) and Y (row) from 0";

        public Session(string saveFolder)
        {
            Application.persistentDataPath = saveFolder;
            Scenes.Register();
            Start();
        }

        /// <summary>
        /// Starts the game at the main menu, as the engine does when the program starts.
        /// </summary>
        public void Start()
        {
            SceneManager.LoadScene(0);
            Frames(SettleFrames);
        }

        public bool HasQuit => Engine.HasQuit;

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Engine.RunFrame();
                if (Engine.HasQuit)
                    return;
            }
        }

        /// <summary>
        /// Runs one command, then frames until the game has settled; returns what it prints.
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";

            try
            {
                string output = Run(words[0], words.Skip(1).ToArray());
                Frames(SettleFrames);
                return output;
            }
            catch (Exception exception)
            {
                // A mistyped command, or an error that a button's handler raised, as the engine would log it.
                return "? " + exception.Message;
            }
        }

        private string Run(string command, string[] args)
        {
            switch (command)
            {
                case "help":
                    return Help + "\nbuttons: " + string.Join(", ", Scenes.Buttons.Keys) + (Scenes.LevelButtons != null ? ", level N" : "");
                case "click" when args[0] == "level" && Scenes.LevelButtons != null:
                    LevelButton(args[1]).ShowIndex();
                    return "";
                case "click":
                    if (!Scenes.Buttons.TryGetValue(args[0], out Action press))
                        return $"? no button {args[0]} here";
                    press();
                    return "";
                case "key" when args[0] == "escape":
                    return Fire("Escape", null);
                case "arrows":
                    return Fire("Arrows", new Vector2(float.Parse(args[0]), float.Parse(args[1])));
                case "wheel":
                    return Fire("Mouse Wheel", new Vector2(0, float.Parse(args[0])));
                case "choose":
                    Scenes.Dropdowns[args[0]].value = int.Parse(args[1]);
                    return "";
                case "drag":
                    return Drag(args[0], int.Parse(args[1]), int.Parse(args[2]), args[3], int.Parse(args[4]), int.Parse(args[5]));
                case "select":
                    return Drag(args[0], int.Parse(args[1]), int.Parse(args[2]), args[0], int.Parse(args[1]), int.Parse(args[2]));
                case "show":
                    return Show();
                case "frames":
                    Frames(int.Parse(args[0]));
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return $"? unknown command {command} (type help)";
            }
        }

        private static string Fire(string action, object value)
        {
            if (InputManager.Instance == null)
                return "? no input manager";
            InputManager.Instance.GetComponent<PlayerInput>().currentActionMap.FindAction(action).Fire(value);
            return "";
        }

        private static LevelButtonRenderer LevelButton(string label)
        {
            for (int i = 0; i < Scenes.LevelButtons.childCount; i++)
                if (Scenes.LevelButtons.GetChild(i).GetComponent<TMP_Text>().text == label)
                    return Scenes.LevelButtons.GetChild(i).GetComponent<LevelButtonRenderer>();
            throw new ArgumentException($"no level button {label}");
        }

        /// <summary>
        /// Presses the piece in a cell, drags it over a cell of a container (or past its edge) and releases it.
        /// </summary>
        private string Drag(string from, int x, int y, string to, int toX, int toY)
        {
            ObjectUIExtension piece = PieceAt(Scenes.Containers[from], x, y);
            if (piece == null)
                return $"? no piece at {from} {x} {y}";

            Vector3 target = Scenes.Containers[to].GridContainer.position + new Vector3(toX, -toY, 0) * GameGridControler.CellSize;
            piece.OnPointerDown(new PointerEventData { position = piece.transform.position });
            Frames(1);
            piece.OnDrag(new PointerEventData { position = target });
            Frames(1);
            piece.OnPointerUp(new PointerEventData { position = target });
            return "";
        }

        public static ObjectUIExtension PieceAt(GameGridControler container, int x, int y)
        {
            Transform cell = container.GridContainer.GetChild(y).GetChild(x);
            for (int i = 0; i < cell.childCount; i++)
                if (cell.GetChild(i).TryGetComponent(out ObjectUIExtension piece))
                    return piece;
            return null;
        }

        /// <summary>
        /// Prints what the screen shows, read from the game's objects.
        /// </summary>
        private static string Show()
        {
            var text = new StringBuilder($"scene {SceneManager.GetActiveScene().buildIndex}\n");
            foreach (var pair in Scenes.Texts)
                text.AppendLine($"{pair.Key}: {string.Join(" ", pair.Value.text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))}");
            if (Scenes.Panel != null)
                text.AppendLine($"panel: {(Scenes.Panel.activeSelf ? "open" : "closed")}");
            foreach (Transform root in Scenes.PageRoots)
                for (int i = 0; i < root.childCount; i++)
                    if (root.GetChild(i).gameObject.activeSelf)
                        text.AppendLine($"page: {root.GetChild(i).name}");

            foreach (var pair in Scenes.Containers)
                foreach (ObjectUIExtension piece in Pieces(pair.Value))
                    text.AppendLine($"{pair.Key} {piece.transform.parent.GetSiblingIndex()} {piece.transform.parent.parent.GetSiblingIndex()}: {Describe(piece)}");

            foreach (LineRenderer line in Scenes.Containers.Values.SelectMany(Pieces).Select(p => p.transform.GetChild(0).GetComponent<LineRenderer>()).Where(l => l != null && l.positionCount > 0))
                text.AppendLine("beam: " + string.Join(" -> ", Enumerable.Range(0, line.positionCount).Select(i => ((Vector2)line.GetPosition(i)).ToString())));

            if (Scenes.LevelButtons != null)
                text.AppendLine("levels: " + string.Join(", ", Enumerable.Range(0, Scenes.LevelButtons.childCount)
                    .Select(i => Scenes.LevelButtons.GetChild(i).GetComponent<TMP_Text>()).Select(t => $"{t.text} {ColorName(t.color)}")));

            if (Player.Instance != null)
                text.AppendLine($"player: last level {Player.Instance.Data.LastLevel}, unlocked [{string.Join(", ", Player.Instance.Data.UnlockedLevels)}], completed [{string.Join(", ", Player.Instance.Data.CompletedLevels)}]");
            return text.ToString().TrimEnd();
        }

        private static IEnumerable<ObjectUIExtension> Pieces(GameGridControler container)
        {
            for (int y = 0; y < container.GridContainer.childCount; y++)
                for (int x = 0; x < container.GridContainer.GetChild(y).childCount; x++)
                    if (PieceAt(container, x, y) is ObjectUIExtension piece)
                        yield return piece;
        }

        private static string Describe(ObjectUIExtension piece)
        {
            Transform system = piece.transform.GetChild(0);
            (string kind, int reward, int price) =
                system.TryGetComponent(out LaserSystem laser) ? ("laser", laser.PointsReward, laser.PointsPriceValue)
                : system.TryGetComponent(out MirrorSystem mirror) ? ("mirror", mirror.PointsReward, mirror.PointsPriceValue)
                : ("star", system.GetComponent<StarSystem>().PointsReward, system.GetComponent<StarSystem>().PointsPriceValue);
            return $"{kind} rotation {Math.Round(piece.transform.rotation.eulerAngles.z, 2)} reward {reward} price {price} editable {piece.EditableObject}";
        }

        private static string ColorName(Color color) =>
            color == Color.white ? "white" : color == Color.green ? "green" : color == Color.yellow ? "yellow" : color == Color.red ? "red" : color.ToString();
    }
}
