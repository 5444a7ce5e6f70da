/*
 * Shows the residuals of a 2.5D transform in a grid as a WPF window and reports the user's choice
 * through DialogResult, true on accept and false on cancel.
 */
using Common;
using CompensaMisure;
using CompensaMisure.BlockOutliers;
using ConsoleApp2.GIS;
using DxfInterop;
using Microsoft.Data.Sqlite;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Tesi=Geometry;

using TotalStation2Calge;
using Geometry;


namespace TotalStation2Calge
{
    /// <summary>
    /// Logica di interazione per RegistrationDialog.xaml
    /// </summary>
    public partial class RegistrationDialog : Window
    {
        private Transform2_5D Transform{ get; set; }
        public RegistrationDialog(Transform2_5D T)
        {
            InitializeComponent();
            Transform = T;
            // The grid is bound to the values of the transform's residual collection, one row per
            // residual.
            this.Residuals_DataGrid.ItemsSource = T.Residuals.Values;
        }

        private void Accept_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return this value.
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult=false;
        }
    }
}
