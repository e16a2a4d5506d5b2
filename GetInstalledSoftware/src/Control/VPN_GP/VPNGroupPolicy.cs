/*
 * Declares VPNGroupPolicy, an internal class that has no members.
 */
namespace GetInstalledSoftware.Control.VPN_GP
{
    class VPNGroupPolicy
    {
    }
}
