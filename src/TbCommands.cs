/*
 * Holds the application's routed UI commands as static instances for XAML bindings and command
 * handlers. Most display texts come from the application's resource strings and are read once,
 * when the static fields initialize on first use of the class. The current application must be a
 * tbConfigureApp by then. The dump, edit-data and Excel commands use fixed, unlocalized text. The
 * second argument of each command is its name, and TbCommands is the owner type.
 */
using System.Windows.Input;

namespace ToolboxConfiguration
{
    public static class TbCommands
    {
        private static tbConfigureApp App
        {
            get { return System.Windows.Application.Current as tbConfigureApp; }
        }

        /// <summary>
        /// Static field initializers run in order on first access to TbCommands. If App is null
        /// here, the type initializer throws and the class stays unusable for the rest of the
        /// process.
        /// </summary>
        private static RoutedUICommand _import_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandImportData), 
            "import", typeof(TbCommands));
        private static RoutedUICommand _export_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandExportData), 
            "export", typeof(TbCommands));
        private static RoutedUICommand _create_configs_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandCreateConfigurations), 
            "createconfigs", typeof(TbCommands));
        private static RoutedUICommand _cut_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandCut), 
            "cut", typeof(TbCommands));
        private static RoutedUICommand _copy_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandCopy),
            "copy", typeof(TbCommands));
        private static RoutedUICommand _paste_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandPaste),
            "paste", typeof(TbCommands));
        private static RoutedUICommand _rename_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandRename),
            "rename", typeof(TbCommands));
        private static RoutedUICommand _delete_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandDelete),
            "delete", typeof(TbCommands));
        private static RoutedUICommand _new_folder_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandNewFolder), 
            "newfolder", typeof(TbCommands));
        private static RoutedUICommand _add_file_command = new RoutedUICommand(App.GetResourceString(ResourceStrings.textCommandAddFile), 
            "addfile", typeof(TbCommands));

        /// <summary>
        /// The text is fixed and not taken from resource strings.
        /// </summary>
        private static RoutedUICommand _dump_library_command = new RoutedUICommand("dump", "dump", typeof(TbCommands));


        /// <summary>
        /// Its name has a space and a capital letter, unlike the lowercase names above.
        /// </summary>
        private static RoutedUICommand _editdata_command = new RoutedUICommand("Edit data", "Edit Data", typeof(TbCommands));

        private static RoutedUICommand _HWImportExcel_command = new RoutedUICommand("HWImportExcel", "HWImportExcel", typeof(TbCommands));
        private static RoutedUICommand _HWExportExcel_command = new RoutedUICommand("HWExportExcel", "HWExportExcel", typeof(TbCommands));

        /// <summary>
        /// Each getter returns the same instance every time. CommandBindings and XAML references
        /// therefore match by reference.
        /// </summary>
        public static RoutedUICommand ExportCommand
        {
            get { return _export_command; }
        }

        public static RoutedUICommand ImportCommand
        {
            get { return _import_command; }
        }

        public static RoutedUICommand CreateConfigsCommand
        {
            get { return _create_configs_command; }
        }

        public static RoutedUICommand CutCommand
        {
            get { return _cut_command; }
        }

        public static RoutedUICommand CopyCommand
        {
            get { return _copy_command; }
        }

        public static RoutedUICommand PasteCommand
        {
            get { return _paste_command; }
        }

        public static RoutedUICommand RenameCommand
        {
            get { return _rename_command; }
        }

        public static RoutedUICommand DeleteCommand
        {
            get { return _delete_command; }
        }

        public static RoutedUICommand NewFolderCommand
        {
            get { return _new_folder_command; }
        }

        public static RoutedUICommand AddFileCommand
        {
            get { return _add_file_command; }
        }

        public static RoutedUICommand DumpCommand
        {
            get { return _dump_library_command; }
        }

        public static RoutedUICommand EditDataCommand
        {
            get { return _editdata_command; }

        }


        /// <summary>
        /// The text and name are both fixed strings, as for the export command below.
        /// </summary>
        public static RoutedUICommand HWImportExcelCommand
        {
            get { return _HWImportExcel_command; }

        }

        public static RoutedUICommand HWExportExcelCommand
        {
            get { return _HWExportExcel_command; }

        }
    }
}
