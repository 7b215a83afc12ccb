using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace SoilModInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private Map map;
        private string file;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lStatus.Content = "Bitte Mapordner auswählen";
        }

        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            // The dialog is shown without an owner, so it is not tied to this window.
            System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.ShowDialog();
            // The result is kept even when the dialog is cancelled; a cancel leaves an empty path,
            // which the run button then rejects.
            file = folderDialog.SelectedPath;
            tbOrdner.Text = file;
        }

        /// <summary>
        /// Copies a folder tree and creates target folders as needed.
        /// </summary>
        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();
            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            // Overwrite is off, so an existing file in the target throws an IOException and stops
            // the copy partway.
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                file.CopyTo(temppath, false);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                // Subfolders are read before any copying, so folders created during the copy are
                // not visited.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }

        private void btn_Run_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(file))
            {
                lStatus.Content = "Bitte Mapordner auswählen";
                return;
            }
            try
            {
                // The source folder lies beside the program. A copy failure, including an earlier
                // install's files, is shown and the map is not patched.
                DirectoryCopy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "fmcSoilManagement"), file + @"\map\fmcSoilManagement", true);
            }
            catch (Exception ex)
            {
                lStatus.Content = "Fehler beim Kopieren: " + ex.Message;
                return;
            }
            try
            {
                // Constructing the map runs the whole patch and overwrites the map file in place.
                map = new Map(file+@"\map\map01.i3d");
            }
            catch (Exception ex)
            {
                lStatus.Content = "Fehler beim Patchen der Map: " + ex.Message;
                return;
            }
            lStatus.Content = "Fertig";
        }
    }
}
