namespace BelleBex.Simulation.CarBits
{
    /// <summary>
    /// Car number text and numeric car ID. Numbers are their own ID ("1" is 1, "48" is 48); a
    /// number written with a leading zero ("00" to "09") is 100 plus its value, so "01" (101) and
    /// "1" (1) stay apart and each ID gives back the text it came from.
    /// </summary>
    public class Car
    {
        private const int LEADING_ZERO_OFFSET = 100;

        public static string IDToString(int carID)
        {
            if (carID >= LEADING_ZERO_OFFSET && carID < LEADING_ZERO_OFFSET + 10)
            {
                return "0" + (carID - LEADING_ZERO_OFFSET);
            }
            return carID.ToString();
        }

        /// <summary>
        /// -1 when the text is not a car number.
        /// </summary>
        public static int StringToID(string carNum)
        {
            int value;
            if (carNum == null || !int.TryParse(carNum, out value) || value < 0)
            {
                return -1;
            }
            return (carNum.Length == 2 && carNum[0] == '0') ? LEADING_ZERO_OFFSET + value : value;
        }
    }
}
