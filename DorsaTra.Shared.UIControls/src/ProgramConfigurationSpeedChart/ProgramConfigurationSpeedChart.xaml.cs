/*
 * Declares the handler signature for routed events that carry CartesianChartRoutedEventArgs.
 */
using DorsaTra.Shared.MVVM.Views;
using System.Windows;
using System.Windows.Controls;

namespace DorsaTra.Shared.UIControls.ProgramConfigurationSpeedChart
{
    public delegate void CartesianChartRoutedEventHandler(object sender, CartesianChartRoutedEventArgs e);
}
