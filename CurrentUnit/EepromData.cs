/*
 * Bindable holder pairing a hex value string with a colour and a name. HexValue starts empty while
 * Colour and Name start null, and each setter notifies only on a change.
 */
using Prism.Mvvm;

namespace CurrentUnit
{
    public class EepromData : BindableBase
    {
        private string hexValue = "";
        private string colour ;
        private string name ;

        public string HexValue { get => hexValue; set => SetProperty(ref hexValue, value); }
        public string Colour { get => colour; set => SetProperty(ref colour, value); }
        public string Name { get => name; set => SetProperty(ref name, value); }
    }
}
