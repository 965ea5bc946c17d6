using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Elysium.Controls;
using MessageBox = System.Windows.MessageBox;
using RalneTec.Classes_etc;

namespace RalneTec
{
    /// <summary>
    /// Interaction logic for RetrieveCalc.xaml
    /// </summary>
    public partial class RetrieveCalc : Elysium.Controls.Window
    {
        public string FileToOpen { get; private set; }

        /// <summary>
        /// Datagridcontent in constructeur vullen
        /// </summary>
        /// <param name="selectionIndex">Index nr van radiobutton selectie 0=ontwerpsamenvatting,1=cilinderspoel,2=luchtspoel</param>
        public RetrieveCalc(int selectionIndex)
        {
            InitializeComponent();
            FillDataGrid(selectionIndex);
        }

        /// <summary>
        /// Vult DataGrid met opgeslagen bestanden
        /// </summary>
        /// <param name="selectionIndex">Index nr van radiobutton selectie 0=ontwerpsamenvatting,1=cilinderspoel,2=luchtspoel</param>
        private void FillDataGrid(int selectionIndex)
        {
            var serializer = ReversibleCoil.saverSerializer();
            ProjectSaver ps;
            var searchProject = selectionIndex.ToString();
            var count = 1;

            //opvragen van bestanden in dir
            var dirInfo = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/", $"{searchProject}*");
            //Omdat meest recente bovenaan moet staan reverse lijst
            Array.Reverse(dirInfo);
            //per bestand de projecproperties opvragen 
            foreach (var filePath in dirInfo)
            {
                using (Stream stream = File.OpenRead(filePath))
                    ps = (ProjectSaver)serializer.ReadObject(stream);

                OldCalculationsList.Items.Add(new
                {
                    Nr = count++,
                    DateSave = File.GetLastWriteTime(filePath),
                    Filename = Path.GetFileName(filePath),
                    ReferencNr = ps.ReferenceNumber.ToString("00000"),
                    UserName = ps.UserName
                });
            }
        }

        /// <summary>
        /// Gekozen bestand teruggeven aan sender
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e) //Openen project
        {
            if (OldCalculationsList.SelectedItem == null)
                return;

            FileToOpen = (string)((dynamic)OldCalculationsList.SelectedItem).Filename;

            DialogResult = true;
            Close();
        }


        /// <summary>
        /// Selected file uit lijst verwijderen
        /// </summary>
        private void MenuItem_Click_1(object sender, RoutedEventArgs e) //Verwijderen project
        {
            if (OldCalculationsList.SelectedItem == null)
                return;

            FileToOpen = (string)((dynamic)OldCalculationsList.SelectedItem).Filename;

            File.Delete(AppDomain.CurrentDomain.BaseDirectory + "CalcHistory/" + FileToOpen);
            OldCalculationsList.Items.RemoveAt(OldCalculationsList.SelectedIndex);
        }
    }
}
