/*
 * An enum of star kinds whose only member is Default.
 */
namespace Scrpts.UI
{
    public enum StarType
    {
        Default
    }
}
