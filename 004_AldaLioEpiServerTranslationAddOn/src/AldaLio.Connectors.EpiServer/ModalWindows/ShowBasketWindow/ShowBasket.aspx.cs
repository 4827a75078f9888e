/*
 * Converts the culture's short date and time patterns into a date picker format and a stricter
 * validation format that is built from it. It also supplies a server-side validator that requires
 * a selection in a list control and a whole-number test for strings.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using System.Globalization;

namespace AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow
{
    public static class DateTimeFormatInfoExtensions
    {
        public static string ToDatepickerFormatString(this DateTimeFormatInfo info)
        {
            return info.ToDatepickerDateFormatString() + " " + info.ToDatepickerTimeFormatString();
        }

        public static string ToDatepickerDateFormatString(this DateTimeFormatInfo info)
        {
            // Uppercases every d, m and y, so "M/d/yyyy" becomes "M/D/YYYY" and "dd.MM.yyyy"
            // becomes "DD.MM.YYYY".
            return info.ShortDatePattern.Replace("m", "M").Replace("d", "D").Replace("y", "Y");
        }

        public static string ToDatepickerTimeFormatString(this DateTimeFormatInfo info)
        {
            // Only the AM/PM designator changes: "h:mm tt" becomes "h:mm A".
            return info.ShortTimePattern.Replace("tt", "A");
        }

        public static string ToValidationFormatString(this DateTimeFormatInfo info)
        {
            return ToValidationDateFormatString(info) + " " + ToValidationTimeFormatString(info);
        }

        private static string ToValidationDateFormatString(DateTimeFormatInfo info)
        {
            var result = info.ToDatepickerDateFormatString();
            // Widens single month and day tokens, so "M/D/YYYY" becomes "MM/DD/YYYY", and leaves a
            // pattern that already holds "MM" or "DD" unchanged.
            if (result.Contains("M") && !result.Contains("MM"))
            {
                result = result.Replace("M", "MM");
            }

            if (result.Contains("D") && !result.Contains("DD"))
            {
                result = result.Replace("D", "DD");
            }

            return result;
        }

        private static string ToValidationTimeFormatString(DateTimeFormatInfo info)
        {
            // "h:mm A" becomes "h:m A".
            return info.ToDatepickerTimeFormatString().Replace("mm", "m");
        }
    }

    public class RequiredFieldValidatorForCheckBoxLists : BaseValidator
    {
        private ListControl _listctrl;
        public RequiredFieldValidatorForCheckBoxLists()
        {
            EnableClientScript = false;
        }

        protected override bool ControlPropertiesValid()
        {
            // Returns false when nothing matches ControlToValidate, and a match that is not a
            // ListControl throws on the cast. EvaluateIsValid reads the _listctrl stored here.
            var listControl = FindControl(ControlToValidate);
            if (listControl != null)
            {
                _listctrl = (ListControl)listControl;
                return (_listctrl != null);
            }

            return false;
        }

        protected override bool EvaluateIsValid()
        {
            // A SelectedIndex of -1 means no item is selected.
            return (_listctrl.SelectedIndex != -1);
        }
    }

    public static class StringExtensions
    {
        public static bool IsInt(this string input)
        {
            // Null, empty, decimal or out-of-range text gives false.
            var isInt = int.TryParse(input, out _);
            return isInt;
        }
    }
}
