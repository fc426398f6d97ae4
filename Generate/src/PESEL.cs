/*
 * Generates random Polish PESEL numbers made of a six-digit birth date, a three-digit serial, a
 * sex digit and a check digit. GetPESEL builds the ten-digit body from Date, AddO and Sex, which
 * all draw on one shared Random, then appends the Checksum of that body.
 */
using System;

namespace Generate
{
    public class PESEL
    {
        private Random r;
        public PESEL()
        {
            r = new Random();
        }

        public string GetPESEL(string sex = null)
        {
            // The serial is 0 to 998 padded to three digits, e.g. 7 becomes "007".
            var tmp = Date() + AddO(r.Next(0, 999), 3) + Sex(sex);
            return tmp + Checksum(tmp);
        }

        private string Checksum(string pesel)
        {
            int sum = 0;
            // Weights 1,3,7,9 repeat over the first ten digits; e.g. a sum of 47 leaves 7, giving
            // 10-7=3, while a sum of 50 gives 10, which the final % 10 turns into 0.
            sum += int.Parse(pesel[0].ToString()) * 1;
            sum += int.Parse(pesel[1].ToString()) * 3;
            sum += int.Parse(pesel[2].ToString()) * 7;
            sum += int.Parse(pesel[3].ToString()) * 9;
            sum += int.Parse(pesel[4].ToString()) * 1;
            sum += int.Parse(pesel[5].ToString()) * 3;
            sum += int.Parse(pesel[6].ToString()) * 7;
            sum += int.Parse(pesel[7].ToString()) * 9;
            sum += int.Parse(pesel[8].ToString()) * 1;
            sum += int.Parse(pesel[9].ToString()) * 3;
            sum = sum % 10;
            sum = 10 - sum;
            return (sum % 10).ToString();
        }

        private string Sex(string sex = null)
        {
            // For "m" an odd digit is returned (4 becomes 5, 8 becomes 7); any other non-empty
            // value gives an even digit (3 becomes 4); null or empty keeps the raw draw of 0 to 8.
            var num = r.Next(0, 9);
            if (string.IsNullOrEmpty(sex))
                return num.ToString();
            if (sex == "m")
                return (num % 2 == 1 ? num : (num == 8 ? num - 1 : num + 1)).ToString();
            else
                return (num % 2 == 0 ? num : (num == 9 ? num - 1 : num + 1)).ToString();
        }
        private int Year()
        {
            return r.Next(0, 100);
        }
        private int Month(int year)
        {
            // Two-digit years below the current year are placed in 2000-2099, where the month is
            // stored plus 20 (21-32 here).
            if (year < DateTime.Now.Year % 100)
            {
                return r.Next(21, 33);
            }
            else
            {
                return r.Next(1, 13);
            }
        }
        private int Day(int month)
        {
            // February, plain or shifted by 20, gets days 1-28; the listed months are the 30-day
            // months and their plus-20 forms.
            if (month == 2 || month == 22)
            {
                return r.Next(1, 29);
            }
            if (month.In(new[] {4,6,9,11,24,26,29,31}))
            {
                return r.Next(1, 31);
            }
            return r.Next(1, 32);
        }

        private string AddO(int val, int precision = 2)
        {
            return AddO(val.ToString(), precision);
        }

        private string AddO(string val, int precision = 2)
        {
            // Left-pads with zeros to the given width; longer values are returned unchanged.
            while (val.Length < precision)
            {
                val = "0" + val;
            }
            return val;
        }

        private string Date()
        {
            var year = Year();
            var month = Month(year);
            var day = Day(month);
            return (AddO(year, 2) + AddO(month, 2) + AddO(day, 2));
        }
    }
}
