using System;
using System.Text;
using DORNEMEX;
using DORNEMEX.GameState;


/// <summary>
/// A static class used to hold string utility functions for quick reference and easy use anywhere in code.
/// </summary>
namespace DORNEMEX.Utility
{
    public static class StringUtil
    {
        //Gets the number appended with ORDINAL suffix.  Eg: 2nd, 1st, 28th, 225th
        public static string MakeOrdinalString(int num)
        {
            // C# remainders keep the sign, so any negative number matches no branch below and is
            // returned without a suffix.
            int siglast = num % 10;
            int siglasttwo = num % 100;

            // Capacity is the digit count plus two, room for any two-letter suffix.
            StringBuilder sb = new StringBuilder(num.ToString(), (num.ToString().Length + 2));

            // The 11 to 19 test sits in the first branch so it wins over the last-digit rules: 12
            // gives "12th" and 112 "112th", while 22 gives "22nd". Zero is kept out by num >= 10
            // and so falls through with no suffix.
            if (siglast == 4 || siglast == 5 || siglast == 6 || siglast == 7 || siglast == 8 || siglast == 9 
                || ((siglast == 0) && (num >= 10)) || (siglasttwo >= 11 && siglasttwo <= 19))
            {
                sb.Append("th");
            }
            else if (siglast == 1)
            {
                sb.Append("st");
            }
            else if (siglast == 2)
            {
                sb.Append("nd");
            }
            else if (siglast == 3)
            {
                sb.Append("rd");
            }
            else
            {
           }

            return sb.ToString();
        }


        //Gets the short month name. Eg: Jan, Feb, Mar...
        public static string MakeMonthNameShort(int num)
        {
            string[] month_of_the_year = new string[]{ "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec"};
            // num is zero-based: 0 gives "Jan" and 11 "Dec"; anything outside 0 to 11 throws
            // IndexOutOfRangeException.
            return month_of_the_year[num];
        }


        //Gets a cash string that contains a dollar sign, then adds commas for proper count: eg: $1,000,000
        public static string MakeCashString(int amount)
        {
            string dollar_sign = "$";

            // "N0" groups digits with the current culture's separator and shows no decimals, e.g.
            // 1500000 gives "$1,500,000" under an English culture.
            return dollar_sign + amount.ToString("N0");
        }

        //Gets a cash string that contains a dollar sign, then adds commas for proper count: eg: -$1,000,000
        public static string MakeCashString(long amount)
        {
            // The sign goes before the dollar sign, so -2500 gives "-$2,500" rather than
            // "$-2,500".
            string dollar_sign;
            if (amount < 0)
            {
                dollar_sign = "-$";
                amount = -amount;
            }
            else
            {
                dollar_sign = "$";
            }

            return dollar_sign + amount.ToString("N0");
        }
 


        //Gets a count string that returns "--" if zero or negative, else returns the number: eg: --, or 5,000,000
        public static string MakeCountString(int amount)
        {
            if (amount <= 0)
            {
                return "--";
            }

            return amount.ToString("N0");
        }



        /// <summary>
        /// desiredFinished is a zero-based position: 0 gives "WIN", 4 gives "TOP 5", or "TOP 5
        /// Finish" when is_long is set.
        /// </summary>
        public static string MakeGoalDescription(int desiredFinished, bool is_long = false)
        {
            if (desiredFinished == 0)
            {
                return "WIN";
            }

            int moddable = desiredFinished + 1; //Even though finish starts at zero, it's commonly called first as the 1st position
            string desc = "TOP " + moddable.ToString();
            if (is_long)
            {
                desc += " Finish";
            }

            return desc;
        }

        public static string ConvertWeekdayToString(GameState.DayOfWeek day)
        {
            switch (day)
            {
                case GameState.DayOfWeek.MONDAY:
                    return "Monday";
                case GameState.DayOfWeek.TUESDAY:
                    return "Tuesday";
                case GameState.DayOfWeek.WEDNESDAY:
                    return "Wednesday";
                case GameState.DayOfWeek.THURSDAY:
                    return "Thursday";
                case GameState.DayOfWeek.FRIDAY:
                    return "Friday";
                case GameState.DayOfWeek.SATURDAY:
                    return "Saturday";
                case GameState.DayOfWeek.SUNDAY:
                    return "Sunday";
                
                // LENGTH and any value outside the enum return null, so callers must handle a null
                // name.
                case GameState.DayOfWeek.LENGTH:
                default:
                    return null;
            }
        }

        /// <summary>
        /// Calculates a preferred font size when a maximum width is passed.
        /// </summary>
        /// <returns>Font size to use</returns>
        /// <param name="initial_font_size">Font to size to consider maximum</param>
        /// <param name="preferred_width">Width the text would normally be</param>
        /// <param name="text_field_size">Maximum width the text can be</param>
        public static int CalculateDesiredFontSize(int initial_font_size, float preferred_width, float text_field_size)
        {
            // The ratio is capped at 1, so text only ever shrinks: size 40 with a preferred width
            // of 300 in a 240 field gives 0.8 and size 32. The int cast truncates toward zero.
            float ratio = DORNEMEXMath.Min(text_field_size / preferred_width, 1.0f);
            return (int)(initial_font_size * ratio);
        }
    }
}
