using PelreLin.FenlaRex.ControlLib.Model;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
}
