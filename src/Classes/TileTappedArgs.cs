/*
 * Carries a tapped tile's label and the following tile's label, which is empty when TileMenu
 * offers none; both values are fixed at construction through private setters.
 */
namespace App {
    public sealed class TileTappedArgs {
        private string _text;
        private string _next;
        public TileTappedArgs(string text, string next) {
            Text = text;
            Next = next;
        }
        public string Text {
            get {
                return _text;
            }
            private set {
                _text = value;
            }
        }
        public string Next {
            get {
                return _next;
            }
            private set {
                _next = value;
            }
        }
    }
}
