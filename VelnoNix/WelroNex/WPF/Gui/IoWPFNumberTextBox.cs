/*
 * Text box that drops typed input unless it is all digits or is exactly one of the current
 * culture's number, currency or percent symbols. Rejected input is marked handled before the base
 * handler runs.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace WelroNex.WPF.Gui {
  public class IoWPFNumberTextBox : TextBox {

    protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
      // Handled is set before the base call so a rejected composition goes no further. Accepted
      // text passes through unchanged.
      e.Handled = !AreAllValidNumericChars(e.Text);
      base.OnPreviewTextInput(e);
    }

    private static bool AreAllValidNumericChars(string str) {
      bool ret = true;
      // A symbol is accepted only when it is the whole input string, so one chunk holding a digit
      // plus a separator fails the digit loop below.
      if (str == System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyGroupSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.CurrencySymbol ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeSign ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.NegativeInfinitySymbol ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PercentDecimalSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PercentGroupSeparator ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PercentSymbol ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PerMilleSymbol ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveInfinitySymbol ||
        str == System.Globalization.NumberFormatInfo.CurrentInfo.PositiveSign) {

        return ret;
      }

      // An empty string skips the loop and returns true.
      int length = str.Length;
      for (int i = 0; i < length; i++) {
        char it = str[i];
        ret &= Char.IsDigit(it);
      }
      return ret;
    }

  }
}
