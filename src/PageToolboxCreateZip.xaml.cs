/*
 * Code-behind for a page that exports part of the Toolbox folder tree into one zip archive. The
 * target path starts as ToolboxExport.zip in the user's Documents folder and can be changed by
 * typing or by a browse button. The browse button uses a running SOLIDWORKS instance's browse
 * command when one is found and a Windows Forms folder dialog otherwise. On create, the path is
 * checked, then the browser, lang and updates folders beside the parts path are added recursively,
 * plus two named top-level files. Files that fail are collected and listed in the closing message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using sldtoolboxdata;
using sldtoolboxdata.DatabaseInterface;
using SolidWorks.Interop.sldworks;
using Xceed.Zip;
using Xceed.FileSystem;

namespace ToolboxConfiguration
{
	/// <summary>
	/// PageToolboxCreateZip.xaml
	/// </summary>
	public partial class PageToolboxCreateZip : Page
	{
		private const int swCommandFileBrowse = 60043;
		/// <summary>
		/// Mirrors the smart-fastener popup state; OnClickSmartFastener toggles it and OnClosePopup
		/// clears it.
		/// </summary>
		private bool _popup_open;
		/// <summary>
		/// Holds the full target path including the file name; OnCreateToolBoxZip rejects it unless
		/// it ends in .zip.
		/// </summary>
		private string _zip_File_folder;
		/// <summary>
		/// Collects one line per file that could not be added; it is reset at the start of each
		/// backup.
		/// </summary>
		private string _zip_errors = "";
		public PageToolboxCreateZip()
		{
			this.InitializeComponent();
			this.DataContext = this.App.Settings;
			_zip_File_folder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			_zip_File_folder += "\\ToolboxExport.zip";
		}

		private void Textbox_ValidationError(object sender, ValidationErrorEventArgs e)
		{
			if (e.Action == ValidationErrorEventAction.Added)
			{
				TbMessageBox.Show((string)e.Error.ErrorContent, ResourceStrings.errValidationError);
			}
		}

		/// <summary>
		/// True when the text box holds a path whose directory exists; TextBoxGotFocus clears the
		/// box when it is false.
		/// </summary>
		private bool _folderFilelocationInialized=false;
		/// <summary>
		/// Stores the typed text as the target path in every case; the flag only records whether
		/// its directory exists. Example: C:\Temp\out.zip with C:\Temp present sets it true, while
		/// empty text sets it false.
		/// </summary>
		private void TextboxLostFocus(object sender, RoutedEventArgs e)
        {
			var TextBox = sender as TextBox;
			var OriginalText = TextBox.Text;
			if (!string.IsNullOrEmpty(OriginalText))
			{
				if (!string.IsNullOrWhiteSpace(OriginalText))
				{
					var fileDirectory = Path.GetDirectoryName(OriginalText);
					if (Directory.Exists(fileDirectory))
					{
						_zip_File_folder = OriginalText;
						_folderFilelocationInialized = true;
					}
					else
					{
						_zip_File_folder = OriginalText;
						_folderFilelocationInialized = false;
					}
					if ((_folderFilelocationInialized) && (OriginalText.EndsWith(".zip")))
					{
						_zip_File_folder = OriginalText;
						_folderFilelocationInialized = true;
					}
				}
			}
			else
			{
				_zip_File_folder = OriginalText;
				_folderFilelocationInialized = false;
			}
		}
		/// <summary>
		/// On focus, a path whose directory was missing is cleared so the user types a new one
		/// instead of editing it.
		/// </summary>
		private void TextBoxGotFocus(object sender, RoutedEventArgs e)
        {
			if (!_folderFilelocationInialized)
			{
				var textBox = sender as TextBox;
				textBox.Text = "";
			}
		}

        protected void OnTextBoxKeyDownHandler(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }

        public string zipFileFolder { set { _zip_File_folder = value; } get { return _zip_File_folder; } }

        private void OnClosePopup(object sender, EventArgs e)
		{
			_popup_open = false;
		}
		

		/// <summary>
		/// The flag is set before Focus so TextBoxGotFocus keeps the default path, and SelectAll
		/// lets typing replace it.
		/// </summary>
		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			createPartFolderLoc.Text = _zip_File_folder;
			_folderFilelocationInialized = true;
			createPartFolderLoc.Focus();
			createPartFolderLoc.SelectAll();
		}

		private void OnBrowseZipFileFolder(object sender, RoutedEventArgs e)
		{
			ISldWorks swApp = null;
			try
			{
				// GetActiveObject throws when no instance is running; the empty catch leaves swApp
				// null so the folder dialog is used.
				swApp = (ISldWorks)System.Runtime.InteropServices.Marshal.GetActiveObject("SldWorks.Application");
			}
			catch (Exception)
			{
			}

			if (swApp == null)
			{
				System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
				if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					// The dialog returns only a folder, so the fixed file name is appended.
					_zip_File_folder = dialog.SelectedPath+ "\\ToolboxExport.zip";
					createPartFolderLoc.Text = _zip_File_folder;
				}
			}
			else
			{
				string defaultFileName = "";
				string fileType = "";
				bool onlyOneFileTypes = false;

				// Get handle of parent window
				Process proc = Process.GetCurrentProcess();
				IntPtr swHwnd = IntPtr.Zero;
				swHwnd = proc.MainWindowHandle;

				// The four-element argument array is built from the owner handle and the empty
				// defaults above; the command's result is read as the chosen folder.
				object[] vdialoginfo = { swHwnd, defaultFileName, fileType, onlyOneFileTypes };
				object result = swApp.Command(swCommandFileBrowse, vdialoginfo);
				string sresult = (string)result;
				// An empty result leaves the current path unchanged.
				if (sresult != string.Empty)
                {
					_zip_File_folder = (string)result + "\\ToolboxExport.zip";
					createPartFolderLoc.Text = _zip_File_folder;
				}

				// Releases the COM reference obtained from GetActiveObject.
				Marshal.ReleaseComObject(swApp);
			}
		}
		/// <summary>
		/// An empty path gives the empty-path message. Otherwise a missing .zip suffix is reported
		/// before a bad folder. A path counts as bad when it contains the Toolbox parts path, which
		/// keeps the archive out of the tree being read, or when its directory does not exist.
		/// </summary>
		private void OnCreateToolBoxZip(object sender, RoutedEventArgs e)
		{
			var rootDirectory = this.App.ToolboxPartsPath; 
			bool invalidPath = false;
			bool invalidFileName = false;
			if(_zip_File_folder.Contains(rootDirectory))
            {
				invalidPath = true;
            }

			// An empty path skips GetDirectoryName. Directory.Exists("") is false, so invalidPath
			// is set, but the empty-path message still wins below.
			var fileFolder = string.IsNullOrEmpty(_zip_File_folder) ? "" : Path.GetDirectoryName(_zip_File_folder);
			if(!Directory.Exists(fileFolder))
            {
				invalidPath = true;
            }
			if(!_zip_File_folder.EndsWith(".zip"))
            {
				invalidFileName = true;
            }
			if(!string.IsNullOrEmpty(_zip_File_folder))
            {
				if(invalidFileName)
                {
					var msg1 = this.App.GetResourceString(ResourceStrings.textErrInvalidZipFile);
					TbMessageBox.Show(msg1);
					return;
				}
				if(invalidPath)
                {
					var msg1 = this.App.GetResourceString(ResourceStrings.textErrInvalidPath);
					TbMessageBox.Show(msg1);
					return;
				}
				createZipBackup();
				return;
            }
			var msg = this.App.GetResourceString(ResourceStrings.errCopyPartFolderEmpty);
			TbMessageBox.Show(msg);
		}
		/// <summary>
		/// Shows a progress window and deletes any archive already at the target. It then walks the
		/// folder that holds the parts path, adding only its browser, lang and updates subfolders
		/// and then the allowed top-level files.
		/// </summary>
		private void createZipBackup()
		{
			var _toolboxRootDirectory = this.App.ToolboxPartsPath;
			string zipFileName = "";

			WindowZipCreator zipCreator = new WindowZipCreator();
			zipCreator.Show();
			Licenser.LicenseKey = "<XCEED_ZIP_LICENSE_KEY>";
			if (!_zip_File_folder.EndsWith("\\"))
				zipFileName = _zip_File_folder;
			else
				zipFileName = _zip_File_folder;

			_zip_errors = "";
			DiskFile zipFile = new DiskFile(zipFileName);
			// Deleting first stops the new archive from being opened on top of old entries.
			if (zipFile.Exists)
				zipFile.Delete();
			ZipArchive zipArchive = new ZipArchive(zipFile);

			// The root is everything before the separator that precedes "browser" in the parts
			// path. Example: C:\Toolbox\browser gives index 11 and root C:\Toolbox.
			int indexStart = _toolboxRootDirectory.IndexOf("browser");
			string backupZipRoot = _toolboxRootDirectory.Substring(0, indexStart-1);
			DirectoryInfo dir = new DirectoryInfo(backupZipRoot);
			DirectoryInfo[] dirs = dir.GetDirectories("*.*");
			foreach (DirectoryInfo d in dirs)
			{
				if (d.Name.Equals("browser") || d.Name.Equals("lang") || (d.Name.Equals("updates")))
				{
					backupZipDirectory(d, zipArchive);
				}
			}
			bool toplevel = true;
			backupZipFiles(dir, zipArchive, toplevel);

			zipCreator.Close();
			string msg = "";
			msg = string.Format(this.App.GetResourceString(ResourceStrings.textZipFileCreated), _zip_File_folder);
			// When any file failed, the error list replaces the success message.
			if (_zip_errors.Length > 0)
				msg = "Files not added to " + _zip_File_folder + ":\n" + _zip_errors;
			TbMessageBox.Show(msg);
		}

		/// <summary>
		/// Adds each file of dir under the same relative path it has below the root. Both file and
		/// folder paths are cut at the index where "browser" appears in the parts path. When
		/// topLevel is true, only toolboxstandards.xml and ToolboxVersion.dat are taken, matched
		/// case-insensitively.
		/// </summary>
		private void backupZipFiles(DirectoryInfo dir, ZipArchive zipArchive, bool topLevel)
		{
			var _toolboxRootDirectory = this.App.ToolboxPartsPath;
			FileInfo[] files = dir.GetFiles("*.*");
			if (files != null)
			{
				foreach (System.IO.FileInfo fi in files)
				{
					var fullFileName = fi.FullName;
					if (topLevel)
					{
						string fileExtension = fi.Name;
						if (!((fileExtension.Equals("toolboxstandards.xml", StringComparison.OrdinalIgnoreCase) ||
							(fileExtension.Equals("ToolboxVersion.dat", StringComparison.OrdinalIgnoreCase)))))
							continue;
					}
						
					Console.WriteLine(fullFileName);
					int indexStart = _toolboxRootDirectory.IndexOf("browser");
					bool reopenDB=false;
					try
					{ 
						// A .sldedb file is copied with the app database closed; reopenDB is set
						// only when an open database was actually closed here.
						if (fullFileName.EndsWith(".sldedb"))
						{
							if (App.Database != null)
                            {
								App.Database.Close();
								reopenDB = true;
                            }
						}
						string uriFilePath = fullFileName.Substring(indexStart);

						string childDirectory = fi.DirectoryName;

						string directory = String.Empty;
						// Example with root C:\Toolbox, which gives index 11:
						// C:\Toolbox\lang\a.txt yields "lang", while the root's own folder
						// C:\Toolbox has length 10, so its files go to the archive root.
						if (childDirectory.Length > indexStart)
						{
							directory = childDirectory.Substring(indexStart);
						}
						AbstractFolder zipFolder = zipArchive;
						var copySourceFile = new DiskFile(fullFileName);
						if (!string.IsNullOrEmpty(directory))
						{
							zipFolder = zipArchive.GetFolder(directory);
						}
						try
						{
							// The false argument asks CopyTo not to replace an entry that already
							// exists.
							copySourceFile.CopyTo(zipFolder, false);
						}
						catch(Exception ex)
                        {
							// A copy that fails because the file is opened for reading is retried
							// from a copy in the Documents folder. Any other error is rethrown to
							// the outer catch, which records it.
							if(ex.Message.Contains("opened for reading"))
							{
								string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
								string fileName = System.IO.Path.GetFileName(fullFileName);
								string newFileName = tempPath + "\\" + fileName;
								// An existing .sldedb copy is deleted first; File.Copy with
								// overwrite true replaces any other file.
								if (File.Exists(newFileName))
								{
									if (newFileName.EndsWith(".sldedb"))
									{ 
										File.Delete(newFileName);
									}
									
								}
								File.Copy(fullFileName, newFileName, true);
								DiskFile tempFile=new DiskFile(newFileName);
								tempFile.CopyTo(zipFolder, false);
							}
							else
							{
								throw;
							}
						}
					}
					catch (Exception ex)
					{
						// A file that could not be added is named in the closing message.
						_zip_errors += fullFileName + ": " + ex.Message + "\n";
					}
					finally
					{
						// Reopens only if this iteration closed the database, also after a
						// failed copy.
						if (reopenDB)
                        {
							string errMsg = "";
							App.Database.Open(false, ref errMsg);
						}
					}
				}
			}
		}

		/// <summary>
		/// Recurses depth-first, adding subfolders before the files of dir itself. Every level
		/// below the top passes topLevel false, so all of its files are taken.
		/// </summary>
		private void backupZipDirectory(DirectoryInfo dir, ZipArchive zipArchive)
		{
			DirectoryInfo[] dirs = dir.GetDirectories("*.*");
			foreach (DirectoryInfo d in dirs)
			{
				Console.WriteLine(d.Name);
				backupZipDirectory(d, zipArchive);
			}
			bool toplevel = false;
			backupZipFiles(dir, zipArchive, toplevel);
		}
		/// <summary>
		/// Flips the flag and pushes it to the shared settings, which are this page's DataContext.
		/// </summary>
		private void OnClickSmartFastener(object sender, RoutedEventArgs e)
		{
			if (_popup_open)
			{
				_popup_open = false;
			}
			else
			{
				_popup_open = true;
			}
			this.App.Settings.PopupOpen = _popup_open;
		}

		/// <summary>
		/// Walks up the visual tree starting with element itself and returns the first node whose
		/// runtime type equals type exactly. Subclasses do not match; it returns null past the
		/// root.
		/// </summary>
		public static DependencyObject GetAncestorByType(DependencyObject element, Type type)
		{
			if (element == null) return null;
			if (element.GetType() == type) return element;
			return GetAncestorByType(VisualTreeHelper.GetParent(element), type);
		}

		private tbConfigureApp App { get { return Application.Current as tbConfigureApp; } }
	}
}
