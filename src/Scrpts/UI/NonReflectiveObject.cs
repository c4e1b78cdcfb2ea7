/*
 * Marker component: colliders carrying it stop a laser beam without reflecting it.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class NonReflectiveObject : MonoBehaviour
    {
    }
}
