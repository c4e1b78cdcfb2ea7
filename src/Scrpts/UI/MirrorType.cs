/*
 * An enum of mirror kinds whose only member is Default.
 */
namespace Scrpts.UI
{
    public enum MirrorType
    {
        Default
    }
}
