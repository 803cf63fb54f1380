/*
 * Builds the digital IO configuration view model around an Ax2DIOConfigModel and hands the model's
 * collections to item controls. The constructor creates the model from the high-speed IO config
 * and the digital IO config. The binding methods then set ItemsSource on the controls they are
 * given. Port and filter lists are narrowed to names that contain IN_PORT.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3;


namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel
{
    using PelreLin.FenlaRex.HighSpeedIO.Model;

    /// <summary>
    ///     View model class of Digital IO.
    /// </summary>
    public class Ax2DIOConfigVM : DIOConfigVMBase
    {
        #region Ctor
        /// <summary>
        ///     Initializes a new instance of the <see cref="Ax2DIOConfigVM" /> class.
        /// </summary>
        /// <param name="highSpeedIOConfig">The high speed io configuration.</param>
        /// <param name="digitalIO">The digital io.</param>
        public Ax2DIOConfigVM(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
        {
            // The binding methods read this model through DIOConfigModel and cast it back to
            // Ax2DIOConfigModel to reach InputPolarityCollec.
            _dioConfigModel = new Ax2DIOConfigModel(highSpeedIOConfig, digitalIO);
        }

        internal void BindingPolarity(ItemsControl inputListItemsPolarityFunc, ItemsControl listItemsPolarityFunc)
        {
            // The first control gets the model's input polarity list and the second gets the
            // general polarity list.
            inputListItemsPolarityFunc.ItemsSource = (this.DIOConfigModel as Ax2DIOConfigModel).InputPolarityCollec;
            listItemsPolarityFunc.ItemsSource = this.DIOConfigModel.PolarityCollec;
        }

        internal void BindingPolarityPort(ItemsControl inputListItemsPolarityPort, ItemsControl listItemsPolarityPort)
        {
            // Binds the same two collections as BindingPolarity, but to the port controls.
            inputListItemsPolarityPort.ItemsSource = (this.DIOConfigModel as Ax2DIOConfigModel).InputPolarityCollec;
            listItemsPolarityPort.ItemsSource = this.DIOConfigModel.PolarityCollec;
        }

        internal override void BindingPort(ItemsControl listItemsPort)
        {
            // The Where query is assigned without being evaluated, so the control enumerates it
            // when it binds; string.Contains matches IN_PORT ordinally and with case.
            listItemsPort.ItemsSource = this.DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(IN_PORT));
        }

        internal override void BindingFilter(ItemsControl listItemsFilterFunc)
        {
            // Uses the same IN_PORT filter as BindingPort.
            listItemsFilterFunc.ItemsSource = this.DIOConfigModel.FilterCollec.Where(f => f.Name.Contains(IN_PORT));
        }
        #endregion;
    }
}
