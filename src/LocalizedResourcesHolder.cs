namespace App
{
    public sealed class LocalizedResourcesHolder
    {
        private static telvanor.AppResources localizedResources = new telvanor.AppResources();

        public telvanor.AppResources Localizedresources
        {
            get { return localizedResources; }
        }
    }
}
