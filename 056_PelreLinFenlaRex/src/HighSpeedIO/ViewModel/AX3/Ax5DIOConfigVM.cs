/*
 * Reuses the digital IO configuration view model as it is, except that the constructor replaces
 * its model with the Ax5 variant after the base constructor has run.
 */
using PelreLin.FenlaRex.HighSpeedIO.Model.AX3;
using GalaSoft.MvvmLight;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using System.Windows.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    class Ax5DIOConfigVM : DIOConfigVM
    {
        public Ax5DIOConfigVM(IHighSpeedIOConfig highSpeedIOConfig, IDigitalIOConfig digitalIO)
            : base(highSpeedIOConfig, digitalIO)
        {
            _dioConfigModel = new Ax5DIOConfigModel(highSpeedIOConfig, digitalIO);
        }
    }
}
