/*
 * Keeps an ordered collection of tap view models in step with a list of motor tap models and with
 * the settings they share: torque unit, voltage input type, tap count and maximum torque.
 * Assigning Model rebuilds every item, and each Add passes through OnCollectionChanged, which
 * names and colours the new tap by its position. A change to a shared setting is pushed to every
 * item, and then DisplayMaxTorque, the upper bound of the scale in the unit in use, is recomputed.
 * The colour list must be loaded before any item is added, because naming reads from it.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DorsaTra.Modules.MotorProgram.Infrastructure.Helpers;
using DorsaTra.Modules.MotorProgram.Infrastructure.Models.MotorMemory;
using DorsaTra.Modules.MotorProgram.Properties;
using DorsaTra.Shared.UIControls.ConfigurationGridChart.PivotGrid.Interfaces;

#endregion

namespace DorsaTra.Modules.MotorProgram.Infrastructure.Models
{
    public class MotorTapsViewModel : ObservableCollection<MotorTapViewModel>
    {
        private UserMemory _userMemory;
        private List<string> _colorList;
        private int _tapsCount;
        private int _torqueUnit;
        private int _maxDiscreteSpeedsSupported;
        private ControlVoltage _voltageInputType;
        private double _maxTorque;
        private double _displayMaxTorque;

        public MotorTapsViewModel(MotorTapsModel model, int tapsCount, int torqueUnit, ControlVoltage voltageInputType,
            double maxTorque, int maxDiscreteSpeedsSupported, UserMemory userMemory)
        {
            // Colours are loaded first because assigning Model below adds items, and each Add
            // reads _colorList.
            LoadTapsBrushes();

            _tapsCount = tapsCount;
            _torqueUnit = torqueUnit;
            _voltageInputType = voltageInputType;
            // The MaxTorque setter runs while the collection is still empty and before _userMemory
            // is assigned, so the display maximum comes from the torque-unit branch; e.g. with
            // TorqueUnit 1 it is simply maxTorque.
            MaxTorque = maxTorque;
            MaxDiscreteSpeedsSupported = maxDiscreteSpeedsSupported;
            _userMemory = userMemory;
            Model = model;
            // Renumbers every tap in order and enables them all.
            AdjustItemsBasedOnVoltageInputType();
        }

        /// <summary>
        /// Write-only trigger whose assigned value is ignored: any assignment refreshes each tap's
        /// DisplayValue for the current regulation mode and then recomputes DisplayMaxTorque.
        /// </summary>
        public bool RegulationModeChanged
        {
            set
            {
                foreach (var item in this)
                {
                    item.RegulationModeChanged();
                }

                CalculateDisplayMaxBasedOnUnit(MaxTorque);
            }
        }

        /// <summary>
        /// Write-only: replaces all items with new view models built from the current tap count,
        /// unit, voltage type, user memory and maximum torque. The value is cast to
        /// List&lt;MotorTapModel&gt;, so it must be one at run time.
        /// </summary>
        public MotorTapsModel Model
        {
            set
            {
                Clear();
                foreach (
                    var item in
                    value.Select(
                        motorTapModel =>
                            new MotorTapViewModel(motorTapModel, _tapsCount, _torqueUnit, _voltageInputType, _userMemory,
                                _maxTorque)))
                {
                    Add(item);
                }
            }
        }

        /// <summary>
        /// Pushed to every existing item; items created later receive it through the constructor
        /// arguments used in Model.
        /// </summary>
        public int TapsCount
        {
            get { return _tapsCount; }
            set
            {
                _tapsCount = value;
                foreach (var item in this)
                {
                    item.TapsCount = value;
                }
            }
        }

        /// <summary>
        /// Each item refreshes its own DisplayValue when its TorqueUnit is set, and the collection
        /// then recomputes its display maximum.
        /// </summary>
        public int TorqueUnit
        {
            get { return _torqueUnit; }
            set
            {
                _torqueUnit = value;
                foreach (var item in this)
                {
                    item.TorqueUnit = value;
                }

                CalculateDisplayMaxBasedOnUnit(MaxTorque);
            }
        }

        /// <summary>
        /// Read from user memory on every call, so _userMemory must be non-null here.
        /// </summary>
        public int AirflowUnit
        {
            get { return (int)_userMemory.DemandUnits; }
        }

        public int MaxDiscreteSpeedsSupported
        {
            get { return _maxDiscreteSpeedsSupported; }
            set { _maxDiscreteSpeedsSupported = value; }
        }

        /// <summary>
        /// After the type is pushed to each item, all taps are renamed and re-enabled; the type
        /// itself does not decide which taps are enabled.
        /// </summary>
        public ControlVoltage VoltageInputType
        {
            get { return _voltageInputType; }
            set
            {
                _voltageInputType = value;
                foreach (var item in this)
                {
                    item.VoltageInputType = value;
                }
                AdjustItemsBasedOnVoltageInputType();
            }
        }

        /// <summary>
        /// Each item re-derives its DisplayValue whenever its MaxTorque is assigned, and the items
        /// receive the value both before and after DisplayMaxTorque is recomputed.
        /// </summary>
        public double MaxTorque
        {
            get { return _maxTorque; }
            set
            {
                _maxTorque = value;
                foreach (var item in this)
                {
                    item.MaxTorque = value;
                }

                CalculateDisplayMaxBasedOnUnit(value);

                foreach (var item in this)
                {
                    item.MaxTorque = value;
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanged itself, because ObservableCollection only notifies for Count and
        /// the indexer.
        /// </summary>
        public double DisplayMaxTorque
        {
            get { return _displayMaxTorque; }
            set
            {
                _displayMaxTorque = value;
                OnPropertyChanged(new PropertyChangedEventArgs("DisplayMaxTorque"));
            }
        }

        /// <summary>
        /// Chooses the upper bound of the display scale. Speed mode always uses 1200. Flow mode
        /// uses AirflowUnit: 0 gives 100, 2 gives the full output passed through CfmToCmh, and any
        /// other value gives the full output unchanged. Otherwise TorqueUnit decides: 0 gives
        /// OztoPrecentage(maxTorque, MaxTorque), 2 gives OztoNewton(maxTorque), and any other value
        /// gives maxTorque itself. A null _userMemory fails both mode checks and lands in the
        /// torque branch.
        /// </summary>
        private void CalculateDisplayMaxBasedOnUnit(double maxTorque)
        {
            if (_userMemory?.RegMode == RegulationMode.MaxSpeed)
            {
                DisplayMaxTorque = 1200;
            }
            else
            {
                if (_userMemory?.RegMode == RegulationMode.MaxFlow)
                {
                    switch (AirflowUnit)
                    {
                        case 0:
                            DisplayMaxTorque = 100;
                            break;
                        case 2:
                            DisplayMaxTorque = DemandUnitConverterHelper.CfmToCmh(_userMemory.GetFullOutput());
                            break;
                        default:
                            DisplayMaxTorque = _userMemory.GetFullOutput();
                            break;
                    }
                }
                else
                {
                    switch (TorqueUnit)
                    {
                        case 0:
                            DisplayMaxTorque = DemandUnitConverterHelper.OztoPrecentage(maxTorque, MaxTorque);
                            break;
                        case 2:
                            DisplayMaxTorque = DemandUnitConverterHelper.OztoNewton(maxTorque);
                            break;
                        default:
                            DisplayMaxTorque = maxTorque;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The base call runs first, so CollectionChanged subscribers see the new item before it is
        /// named and coloured. Only Add is handled, and only NewItems[0]. After an append, Count is
        /// the new tap's 1-based number: the third Add gives the name phrase plus " 3" and colour
        /// _colorList[2]. Only ten colours exist, so at most ten items may be added.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);

            if (e.Action != NotifyCollectionChangedAction.Add)
                return;

            ((IPivotGridItem)e.NewItems[0]).ChartName = Resource.TapsNamePhrase + " " + Count;
            ((IPivotGridItem)e.NewItems[0]).DisplayName = Resource.TapsNamePhrase + " " + Count + GetSpeedTaps(Count);
            ((IPivotGridItem)e.NewItems[0]).BackgroundColor = _colorList[Count - 1];
        }

        /// <summary>
        /// Renames the taps in collection order and sets IsEnabled to true on each one; enabling
        /// does not restore any demand that an earlier disable set to zero.
        /// </summary>
        private void AdjustItemsBasedOnVoltageInputType()
        {
            SetTapNames();

            foreach (var item in this)
            {
                item.IsEnabled = true;
            }
        }

        /// <summary>
        /// Numbers taps from 1 in collection order, so names follow position after a rebuild;
        /// colours set when each item was added stay as they were.
        /// </summary>
        private void SetTapNames()
        {
            int tapIndex = 1;
            foreach (MotorTapViewModel item in this)
            {
                item.ChartName = Resource.TapsNamePhrase + " " + tapIndex;
                item.DisplayName = Resource.TapsNamePhrase + " " + tapIndex + GetSpeedTaps(tapIndex);
                tapIndex++;
            }
        }

        /// <summary>
        /// Builds the label suffix, preceded by a line break when more than five discrete speeds
        /// are supported and by a space otherwise. Positions 1–5 name single taps, and 6–9 name tap
        /// 1 combined with taps 2 to 5; e.g. position 7 with 9 speeds gives a line break, then
        /// "(Tap 1+3)". Any other position gives an empty string.
        /// </summary>
        private string GetSpeedTaps(int tapIndex)
        {
            var speedTaps = "";

            var isDualIteration = MaxDiscreteSpeedsSupported > 5 ? Environment.NewLine : " ";
            switch (tapIndex)
            {
                case 1:
                    speedTaps = isDualIteration + "(Tap 1)";
                    break;

                case 2:
                    speedTaps = isDualIteration + "(Tap 2)";
                    break;

                case 3:
                    speedTaps = isDualIteration + "(Tap 3)";
                    break;

                case 4:
                    speedTaps = isDualIteration + "(Tap 4)";
                    break;

                case 5:
                    speedTaps = isDualIteration + "(Tap 5)";
                    break;

                case 6:
                    speedTaps = isDualIteration + "(Tap 1+2)";
                    break;

                case 7:
                    speedTaps = isDualIteration + "(Tap 1+3)";
                    break;

                case 8:
                    speedTaps = isDualIteration + "(Tap 1+4)";
                    break;

                case 9:
                    speedTaps = isDualIteration + "(Tap 1+5)";
                    break;
            }
            return speedTaps;
        }

        /// <summary>
        /// Reads the ten tap colour strings from resources in tap order, so index i colours the tap
        /// at position i+1. Any failure is rethrown wrapped, with the original exception kept as
        /// the inner exception.
        /// </summary>
        private void LoadTapsBrushes()
        {
            _colorList = new List<string>();
            try
            {
                _colorList.Add(Properties.Resources.Tap1Color);
                _colorList.Add(Properties.Resources.Tap2Color);
                _colorList.Add(Properties.Resources.Tap3Color);
                _colorList.Add(Properties.Resources.Tap4Color);
                _colorList.Add(Properties.Resources.Tap5Color);
                _colorList.Add(Properties.Resources.Tap6Color);
                _colorList.Add(Properties.Resources.Tap7Color);
                _colorList.Add(Properties.Resources.Tap8Color);
                _colorList.Add(Properties.Resources.Tap9Color);
                _colorList.Add(Properties.Resources.Tap10Color);
            }
            catch (Exception ex)
            {
                throw new Exception("Can't load brushes ", ex);
            }
        }
    }
}
