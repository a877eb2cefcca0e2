/*
 * Three-state setting whose values are Off, On and Auto.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace App
{
    public enum Mode
    {
        Off = 0,
        On = 1,
        Auto = 2,
    }
}
