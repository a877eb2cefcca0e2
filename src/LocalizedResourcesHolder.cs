/*
 * Every holder returns the same AppResources instance, which is created once in a static field.
 */
namespace App
{
    public sealed class LocalizedResourcesHolder
    {
        private static AppResources localizedResources = new AppResources();

        public AppResources Localizedresources
        {
            get { return localizedResources; }
        }
    }
}
