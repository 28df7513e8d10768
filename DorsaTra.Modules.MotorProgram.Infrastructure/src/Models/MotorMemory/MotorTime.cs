/*
 * Splits a count of motor run seconds into years, days, hours, minutes and seconds in the
 * constructor and formats them as yy-ddd hh:mm:ss. Each unit is the floor of what remains after
 * the larger units have been taken out.
 */
using System;

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory
{
   /// <summary>
   /// Converts a Total Motor Seconds from UserMemory and Converts it to a readable format.
   /// </summary>
   public class MotorTime
   {
      /// <summary>
      /// 31557600 / 86400 = 365.25 days per year, so the day count ranges from 0 to 365.
      /// </summary>
      private const int SEC_PER_YEAR = 31557600;
      private const int SEC_PER_DAY = 86400;
      private const int SEC_PER_HOUR = 3600;
      private const int SEC_PER_MIN = 60;

      #region Public Constructors
      /// <summary>
      /// Sets the proper values of for motor life based on total seconds from User Memory
      /// </summary>
      /// <param name="totalSeconds">The total seconds the motor has ran.</param>
      public MotorTime(int totalSeconds)
      {
         // Example: 100000 s gives 0 years and 1 day (86400), leaving 13600. That gives 3 hours
         // (10800), leaving 2800, then 46 minutes (2760), leaving 40 s. The result is "00-001
         // 03:46:40".
         this.Years = Convert.ToInt32(Math.Floor(totalSeconds / (double)SEC_PER_YEAR));
         double remainder = totalSeconds % SEC_PER_YEAR;
         this.Days = Convert.ToInt32(Math.Floor(remainder / (double)SEC_PER_DAY));
         remainder = remainder % SEC_PER_DAY;
         this.Hours = Convert.ToInt32(Math.Floor(remainder / (double)SEC_PER_HOUR));
         remainder = remainder % SEC_PER_HOUR;
         this.Minutes = Convert.ToInt32(Math.Floor(remainder / (double)SEC_PER_MIN));
         remainder = remainder % SEC_PER_MIN;
         this.Seconds = Convert.ToInt32(Math.Floor((remainder + 0.5))); //Handles rounding issue at SEC_PER_MIN. This way we can subtract the excess of 1 min and put it as a second instead.
      }
      #endregion
      #region Public Properties
      private int Years { get; }
      private int Days { get; }
      private int Hours { get; }
      private int Minutes { get; }
      private int Seconds { get; }
      #endregion
      #region Public Methods
      /// <summary>
      /// Converts in to a readable string yy-ddd hh:mm:ss
      /// </summary>
      /// <returns>A readable string yy-ddd hh:mm:ss</returns>
      public override string ToString()
      {
         // PadLeft widens but never truncates, so 100 years prints three digits.
         return this.Years.ToString().PadLeft(2, '0') + "-" + this.Days.ToString().PadLeft(3, '0') + " " +
                this.Hours.ToString().PadLeft(2, '0') + ":" + this.Minutes.ToString().PadLeft(2, '0') + ":" +
                this.Seconds.ToString().PadLeft(2, '0');
      }
      #endregion
   }
}
