/*
 * Keeps running statistics for one chart series, namely the maximum, average and last reading plus
 * a sum and count, and the visible horizontal zoom window as fractions from 0 to 1. The displayed
 * values and the window raise change notifications through Prism's BindableBase, while Sum and
 * Count are plain properties that raise none. CalculateHorizontalZoomRange moves or widens the
 * window, and Reset returns everything to empty statistics and the full width.
 */
using Prism.Mvvm;
using System;

namespace DorsaTra.Motors.MPT51.ViewModels.DevUnit
{
   public class PerformanceChartLine : BindableBase
   {
      private double? _max;
      private double? _average;
      private double? _lastRead;
      private double _horizontalZoomRangeStart;
      private double _horizontalZoomRangeEnd;

      /// <summary>
      /// Starts with the whole range visible, from 0 to 1.
      /// </summary>
      public PerformanceChartLine()
      {
         Sum = 0;
         Count = 0;
         HorizontalZoomRangeEnd = 1;
      }

      public double? Max
      {
         get
         {
            return _max;
         }
         set
         {
            SetProperty<double?>(ref _max, value);
         }
      }
      public double? Average
      {
         get
         {
            return _average;
         }
         set
         {
            SetProperty<double?>(ref _average, value);
         }
      }
      public double? LastRead
      {
         get
         {
            return _lastRead;
         }
         set
         {
            SetProperty<double?>(ref _lastRead, value);
         }
      }
      public double? Sum { get; set; }
      public int Count { get; set; }
      public double HorizontalZoomRangeStart
      {
         get
         {
            return _horizontalZoomRangeStart;
         }
         set
         {
            SetProperty(ref _horizontalZoomRangeStart, value);
         }
      }
      public double HorizontalZoomRangeEnd
      {
         get
         {
            return _horizontalZoomRangeEnd;
         }
         set
         {
            SetProperty(ref _horizontalZoomRangeEnd, value);
         }
      }

      /// <summary>
      /// In adding mode the window keeps its end and gets width newValue, so End 1 and newValue 0.2
      /// give Start 0.8. Otherwise the start moves left by newValue; if that passes 0, Start stops
      /// at 0 and the excess pushes End right, capped at 1. So Start 0.1, End 0.6 and newValue 0.3
      /// give Start 0 and End 0.8.
      /// </summary>
      public void CalculateHorizontalZoomRange(double newValue, bool inAddingMode = true)
      {
         if (inAddingMode)
         {
            HorizontalZoomRangeStart = HorizontalZoomRangeEnd - newValue;
         }
         else
         {
            var temp = HorizontalZoomRangeStart - newValue;
            if (temp < 0)
            {
               HorizontalZoomRangeStart = 0;
               HorizontalZoomRangeEnd = Math.Min(1, HorizontalZoomRangeEnd + Math.Abs(temp));
            }
            else
            {
               HorizontalZoomRangeStart -= newValue;
            }
         }
      }

      /// <summary>
      /// Clears all statistics to null or zero and restores the full 0 to 1 window.
      /// </summary>
      public void Reset()
      {
         Max = null;
         LastRead = null;
         Average = null;
         Count = 0;
         Sum = 0;
         HorizontalZoomRangeEnd = 1;
         HorizontalZoomRangeStart = 0;
      }
   }
}
