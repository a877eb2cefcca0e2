/*
 * Wraps a Mode value fixed at construction; the private setter keeps it read-only afterwards.
 */
namespace App
{
    public sealed class ModelHolder
    {
        private Mode model;

        public ModelHolder(Mode mode)
        {
            Model = mode;
        }

        public Mode Model
        {
            get { return model; }
            private set { model = value; }
        }
    }
}
