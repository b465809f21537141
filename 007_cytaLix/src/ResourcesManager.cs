/*
 * Looks up strings by name in this assembly's embedded cytaLix.Strings resources, for the current
 * UI culture.
 */
using System.Resources;

namespace cytaLix
{
    public static class ResourcesManager
    {
        private static readonly ResourceManager resources = new ResourceManager("cytaLix.Strings", typeof(ResourcesManager).Assembly);

        public static string GetString(string name)
        {
            // Null when no resource has that name.
            return resources.GetString(name);
        }
    }
}
