/*
 * Declares jsonObj, an internal class with no members or behavior.
 */
namespace GetInstalledSoftware.Model
{
    class jsonObj
    {
    }
}
