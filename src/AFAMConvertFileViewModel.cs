/*
 * Builds and runs the conversion step of a wizard: it turns the files and assays picked in the
 * select-file step into conversion tasks, one per assay per file, each with a default
 * "_Refsys.csv" output path, and writes each selected task's assay with HysysCSVWriter. The task
 * list is filled lazily by the Tasks getter while it is empty, or replaced as a whole when
 * AFAMInputFileChangedEvent arrives. Each task's PropertyChanged is hooked so that edits re-query
 * ConvertCommand's CanExecute. Running the command asks about overwrites, checks the mapping,
 * converts selected tasks on cloned assays, then lists failures and may send the wizard back to
 * its first step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Presentation.Commands;
using Unity;
using Microsoft.Practices.Composite.Events;
using System.Windows.Input;
using BelneLia.TorroRex.UI.Model;
using AFAMAssayConverter.Properties;

namespace AFAMAssayConverter
{
    public class AFAMConvertFileViewModel : AFAMAssayConverterWzdWorkspaceBaseViewModel
    {

        /// <summary>
        /// Created on first read of ConvertCommand, so it stays null until then and the raise calls
        /// in task_PropertyChanged and RunCommand skip it.
        /// </summary>
        private DelegateCommand<object> _convertCommand;
        
        /// <summary>
        /// Empty means no folder has been chosen; the OutputFolder getter then falls back to the
        /// first task's input folder.
        /// </summary>
        private string _outputFolder = string.Empty;

        public AFAMConvertFileViewModel(IUnityContainer container, IEventAggregator eventAggregator)
            : base(container, eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;

            // ButtonGroupClick compares the clicked step's type with this string to ignore clicks
            // that belong to other wizard steps.
            Type = "AFAMWizardConvertFileViewModel";
           
            // Every change of input files rebuilds the whole task list through OnInputFileChanged.
            EventAggregator.GetEvent<AFAMInputFileChangedEvent>().Subscribe(OnInputFileChanged);
        }

        private void OnInputFileChanged(AFAMInputFileChangedEventArgs arg)
        {
            // A new collection is built instead of clearing the old one, so the Tasks setter can
            // unhook the old tasks and hook the new ones; a file with no assay entry yields no
            // tasks.
            ObservableCollection<ConversionTask> tasks = new ObservableCollection<ConversionTask>();
            foreach (string filename in arg.FileNames)
            {
                List<PIMSAssay> assaies = GetAssayByFileName(filename);
                if (assaies != null)
                {
                    foreach (PIMSAssay assay in assaies)
                    {
                        ConversionTask task = new ConversionTask();
                        task.AssayName = assay.Name;
                        task.InputFile = filename;
                        // Only the directory of this default path is kept; the next lines replace
                        // its file name with the assay name.
                        string defaultFile = GetDefaultOutPutFilePath(filename);
                        FileInfo defaultInputFileInfo = new FileInfo(defaultFile);
                        // "C:\data\a.txt" with assay "X" gives "C:\data\X_Refsys.csv".
                        defaultFile = Path.Combine(defaultInputFileInfo.DirectoryName, assay.Name + "_Refsys.csv");
                        // A folder the user chose takes priority and gives "<folder>\X_Refsys.csv".
                        if (!string.IsNullOrEmpty(_outputFolder))
                        {
                            string defatulfileName = assay.Name + "_Refsys.csv";
                            task.OutputFile = Path.Combine(_outputFolder, defatulfileName);
                        }
                        else
                        {
                            task.OutputFile = defaultFile;
                        }
                        task.IsSelected = true;
                        task.ConversionResult = false;
                        tasks.Add(task);
                    }
                }
            }

            // Going through the setter moves the PropertyChanged handlers to the new tasks and
            // raises "Tasks".
            this.Tasks = tasks;
            // With no folder set, OutputFolder depends on the first task, so it is raised after
            // the list changes.
            base.OnPropertyChanged("OutputFolder");
            (this.ConvertCommand as DelegateCommand<object>).RaiseCanExecuteChanged();
        }


        /// <summary>
        /// Next, Back and Help do nothing here; Finished and Cancel both close the wizard with the
        /// same false argument.
        /// </summary>
        public override void ButtonGroupClick(object sender, AFAMWizardButtonGroupClickEventArgs e)
        {
            if (!String.Equals(e.CurrentStepVMType ,Type))
            {
                return;
            }

            switch (e.ClickedButton)
            {
                case AFAMWizardButton.Next:
                    break;
                case AFAMWizardButton.Finished:
                    CloseWizard(e.ClickedButton, false);
                    break;
                case AFAMWizardButton.Cancel:
                    CloseWizard(e.ClickedButton, false);
                    break;
                case AFAMWizardButton.Back:
                    break;
                case AFAMWizardButton.Help:
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Looks the file name up as an exact key in the select-file step's CoverterAssays
        /// dictionary; returns null when that step is not found or the key is absent, and callers
        /// treat null as no assays.
        /// </summary>
        public List<PIMSAssay> GetAssayByFileName(string filename)
        {
            AFAMOpenFileViewModel vm = FindChildViewModel("AFAMWizardSelectFileViewModel") as AFAMOpenFileViewModel;
            if (vm != null)
            {
                if (vm.CoverterAssays.ContainsKey(filename))
                {
                    return vm.CoverterAssays[filename];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the select-file step or its PimsAssay is missing, which makes
        /// ExecuteConvertCommand skip mapping validation.
        /// </summary>
        public RunTimeMapping GetMapping()
        {
            AFAMOpenFileViewModel vm = FindChildViewModel("AFAMWizardSelectFileViewModel") as AFAMOpenFileViewModel;
            if (vm != null)
            {
                if (vm.PimsAssay != null)
                {
                    return vm.PimsAssay.Mapping;
                }
            }
            return null;
        }


        /// <summary>
        /// Example: "C:\data\a.txt" ends with ".txt", so it gives "C:\data\a_Refsys.txt"; a path
        /// not ending with its extension gets "_Refsys.csv" appended. Empty or null input gives an
        /// empty string.
        /// </summary>
        public string GetDefaultOutPutFilePath(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return string.Empty;
            }
            FileInfo fileInfo = new FileInfo(filename);
            string outputfilename = string.Empty;
            if (fileInfo.FullName.EndsWith(fileInfo.Extension))
            {
                outputfilename = fileInfo.FullName.Substring(0, fileInfo.FullName.Length-fileInfo.Extension.Length) + "_Refsys" + fileInfo.Extension;
            }
            else
            {
                outputfilename = fileInfo.FullName + "_Refsys.csv";
            }
            return outputfilename;
        }

        public string OutputFolder
        {
            get
            {
                // If no folder is set, the getter gives the first task's input folder, so it
                // follows the tasks.
                if (string.IsNullOrEmpty(_outputFolder))
                {
                    // Reading Tasks here may fill the list from the select-file step as a side
                    // effect.
                    ConversionTask firstTask = Tasks.FirstOrDefault();
                    if (firstTask != null)
                    {
                        return System.IO.Path.GetDirectoryName(firstTask.InputFile);
                    }
                    else 
                    {
                        return string.Empty;
                    }
                    
                }
                return _outputFolder;
            }
            set
            {
                // Setting the folder does not change the OutputFile of tasks already built; only
                // tasks later built by OnInputFileChanged use it.
                _outputFolder = value;
                base.OnPropertyChanged("OutputFolder");
            }
        }

        private ObservableCollection<ConversionTask> _tasks = new ObservableCollection<ConversionTask>();
        public ObservableCollection<ConversionTask> Tasks
        {
            get
            {
                // The build repeats on every read while the list is empty, so a select-file step
                // with no assays is queried again each time. Tasks built here always use the input
                // file's folder and ignore _outputFolder.
                if (_tasks.Count <= 0)
                {
                    AFAMOpenFileViewModel vm = FindChildViewModel("AFAMWizardSelectFileViewModel") as AFAMOpenFileViewModel;
                    if (vm != null)
                    {
                        foreach (string filename in vm.FileNames)
                        {
                            List<PIMSAssay> assaies = GetAssayByFileName(filename);
                            if (assaies != null)
                            {
                                foreach (PIMSAssay assay in assaies)
                                {
                                    ConversionTask task = new ConversionTask();
                                    task.AssayName = assay.Name;
                                    task.InputFile = filename;
                                    string defaultFile = GetDefaultOutPutFilePath(filename);
                                    FileInfo defaultInputFileInfo = new FileInfo(defaultFile);
                                    defaultFile = System.IO.Path.Combine(defaultInputFileInfo.DirectoryName, assay.Name + "_Refsys.csv");
                                    task.OutputFile = defaultFile;
                                    task.IsSelected = true;
                                    task.ConversionResult = false;
                                    _tasks.Add(task);
                                    // Tasks added straight to _tasks bypass the setter, so they
                                    // are hooked here to refresh the command when, for example,
                                    // IsSelected changes.
                                    task.PropertyChanged += task_PropertyChanged;
                                }
                            }

                        }
                    }
                }

                return _tasks;
            }
            set
            {
                // Old tasks are unhooked first so edits to tasks no longer shown stop refreshing
                // the command.
                foreach (ConversionTask task in _tasks)
                {
                    task.PropertyChanged -= task_PropertyChanged;
                }

                _tasks = value;

                foreach (ConversionTask task in _tasks)
                {
                    task.PropertyChanged += task_PropertyChanged;
                }

                base.OnPropertyChanged("Tasks");
            }
        }

        private void task_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The command is created lazily, so there may be nothing to refresh yet.
            if (this._convertCommand != null)
            {
                this._convertCommand.RaiseCanExecuteChanged();
            }
        }

        public ICommand ConvertCommand
        {
            get
            {
                if (_convertCommand == null)
                {
                    // CanExecuteConvertCommand is asked again on each RaiseCanExecuteChanged call.
                    _convertCommand = new DelegateCommand<object>(this.ExecuteConvertCommand, this.CanExecuteConvertCommand);
                }
                return _convertCommand;
            }
        }

        private void ExecuteConvertCommand(object args)
        {

            List<ConversionTask> selectedTasks = new List<ConversionTask>();
            List<ConversionTask> overWriteFileList = new List<ConversionTask>();
            foreach (ConversionTask task in Tasks)
            {
                // Same filter as CanExecuteConvertCommand: only selected tasks with an existing
                // input file and a non-empty output path are checked for existing outputs.
                if (task.IsSelected && File.Exists(task.InputFile) && !string.IsNullOrEmpty(task.OutputFile))
                {
                    selectedTasks.Add(task);
                    if (File.Exists(task.OutputFile))
                    {
                        overWriteFileList.Add(task);
                    }
                }
            }
            if (overWriteFileList.Count > 0)
            {
                string msg = "Following files already exist. Do you want to overwrite them?"+Environment.NewLine;
                foreach (ConversionTask task in overWriteFileList)
                {
                   msg = msg + task.OutputFile + Environment.NewLine;
                }

                // Answering No cancels the whole run before anything is written; any other result
                // goes on.
                AFAMMessageBoxWindowResult result = AFAMMessageBoxWindow.Show(msg, Resources.Shell_ProductName, AFAMMessageBoxWindowButton.YesNo, AFAMMessageBoxWindowImage.Warning, false, 1, "apwn.chm", -1);
                if (result == AFAMMessageBoxWindowResult.No)
                {
                    return;
                }
            }

            RunTimeMapping runTimeMapping = GetMapping();
            if (runTimeMapping != null)
            {
                // A mapping that fails validation ends the run with no conversion and no summary
                // dialog.
                if (!HysysCSVWriter.ValidateMapping(runTimeMapping))
                {
                    return;
                }
            }

            // This loop checks only IsSelected, not whether the input exists or an output path is
            // set. A task that throws is reported through the catch and the loop goes on. Each
            // selected task starts as failed, so a result from an earlier run is not reported again.
            foreach (ConversionTask task in Tasks)
            {
                if (task.IsSelected)
                {
                    string outputFile = task.OutputFile;
                    task.ConversionResult = false;
                    try
                    {
                        // If the input file has no entry, the foreach throws, the catch shows the
                        // message and the task stays failed.
                        List<PIMSAssay> converterAssays = GetAssayByFileName(task.InputFile);
                        foreach (PIMSAssay assay in converterAssays)
                        {
                            // Only the task's own assay is validated; if it fails, the scan of
                            // this file ends, so the task keeps ConversionResult false and is
                            // listed as failed.
                            if (String.Equals(assay.Name, task.AssayName) && !HysysCSVWriter.ValidateAssayData(assay))
                            {
                                break;
                            }
                            if (String.Equals(assay.Name, task.AssayName))
                            {
                                //clone first avoid change assay object
                                PIMSAssay currentAssay = new PIMSAssay();
                                // The steps below change only the copy, in this order, before it
                                // is written to the task's output path.
                                currentAssay.Clone(assay);

                                currentAssay.MergeCutFromMapping();
                                currentAssay.OrderByPropertyData("IFVT", true);
                                currentAssay.UpdateFBPValueByOrder();
                                currentAssay.KeepMaterialBalance();
                                // If several assays in the file share the task's name, each is
                                // written to the same path and the last write's result stands.
                                task.ConversionResult = HysysCSVWriter.WriteHysysCSV(currentAssay, outputFile);
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        // The message is shown and the loop goes on with the next task.
                        MessageBox.Show(ex.Message);
                    }
                    
                }
            }
            ConvertFinishDialog dialog = new ConvertFinishDialog();
            dialog.Title = Resources.Shell_ProductName;
            // The dialog is its own DataContext so its bindings read DisplayMessage from itself.
            dialog.DataContext = dialog;
            dialog.ShowInTaskbar = false;
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            List<ConversionTask> failedTasks = new List<ConversionTask>();
            foreach (ConversionTask task in Tasks)
            {
                // Failed means selected with ConversionResult false, which also covers selected
                // tasks skipped by the overwrite filter.
                if (!task.ConversionResult && task.IsSelected)
                {
                    failedTasks.Add(task);
                }
            }
            if (failedTasks.Count <= 0)
            {
                dialog.DisplayMessage = string.Format("All files have been converted.");
            }
            else
            {
                string msg = "Conversion of following files is failed:"+Environment.NewLine;
                foreach (ConversionTask failedtask in failedTasks)
                {
                    // Failures are listed by input file, so a file with two failed assays appears
                    // twice.
                    msg = msg + failedtask.InputFile + Environment.NewLine;   
                }
                dialog.DisplayMessage = msg;
            }
            bool? dialogResult = dialog.ShowDialog();
            // Only a true result returns the wizard to its first step; false or null leaves it on
            // this step.
            if (dialogResult.HasValue && dialogResult.Value)
            {
                AFAMWizardViewModel parentVM = this.Parent as AFAMWizardViewModel;
                if (parentVM != null)
                {
                    parentVM.CurrentStep = parentVM.Steps.First();
                }
            }

        }
        /// <summary>
        /// Enabled when at least one task passes the selection filter; File.Exists is called for
        /// each selected task on every query.
        /// </summary>
        private bool CanExecuteConvertCommand(object args)
        {
            bool canExecute = true;
            List<ConversionTask> selectedTasks = new List<ConversionTask>();
            foreach (ConversionTask task in Tasks)
            {
                if (task.IsSelected && File.Exists(task.InputFile) && !string.IsNullOrEmpty(task.OutputFile))
                {
                    selectedTasks.Add(task);
                }
            }
            if (selectedTasks.Count <= 0)
            {
                canExecute = false;
            }
            return canExecute;
        }

        public override bool CanBeNavigatedTo(AFAMWizardStep oldStep)
        {
            // Reading Tasks may build the list lazily; with no tasks the wizard may not move to
            // this step.
            if (Tasks.Count <= 0)
            {
                //Disable Next/Finish button
                return false;
            }
            return true;
        }

        public override void RunCommand(string commandname, object args)
        {
            // Other command names are ignored; this one lets outside code re-query whether
            // conversion can run.
            if (commandname == "UpdateCommandStatus")
            {
                if (this._convertCommand != null)
                {
                    this._convertCommand.RaiseCanExecuteChanged();
                }
            }

        }

    }
}
