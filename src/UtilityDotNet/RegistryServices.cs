namespace UtilityDotNet
{
    // The updater's registry access, handed to the analytics.
    public class RegistryServices
    {
    }
}
