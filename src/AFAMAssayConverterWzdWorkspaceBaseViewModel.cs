/*
 * Base view model for the converter's wizard steps. It holds the current input file list and the
 * commands shown as step buttons. The constructor subscribes to AFAMInputFileChangedEvent, and
 * each published list replaces the stored one and makes the open, import and clear commands
 * re-check whether they may run. Each command is created the first time its property is read.
 * Export, import and clear pass a command name to the inherited RunCommand, while open and
 * check-update start processes through the shell. CloseWizard saves changes and then raises the
 * close, but only when WantCloseWizard allows it.
 */
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Unity;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AFAMAssayConverter
{
    public class AFAMAssayConverterWzdWorkspaceBaseViewModel : AFAMWizardWorkspaceBaseViewModel
    {
        private DelegateCommand<object> _openFileCommand;
        private DelegateCommand<object> _checkUpdateCommand;
        private DelegateCommand<object> _exportTemplateCommand;
        private DelegateCommand<object> _importTemplateCommand;
        private DelegateCommand<object> _clearTemplateCommand;

        /// <summary>
        /// Paths from the last AFAMInputFileChangedEvent. The list starts empty, so open, import
        /// and clear report that they cannot run until a file list arrives.
        /// </summary>
        private List<string> _curFilePath = new List<string>();

        public AFAMAssayConverterWzdWorkspaceBaseViewModel(IUnityContainer container, IEventAggregator eventAggregator) : base(container, eventAggregator)
        {
            UnityContainer = container;
            EventAggregator = eventAggregator;
            // Subscribing here, before any command exists, means the file list is tracked from
            // construction on.
            EventAggregator.GetEvent<AFAMInputFileChangedEvent>().Subscribe(OnInputFileChanged);
            SubscribeEvent();
        }

        private void OnInputFileChanged(AFAMInputFileChangedEventArgs arg)
        {
            // The list is kept by reference. The open-file control publishes a ToList copy, so
            // clearing its own list for a new selection does not empty this one.
            _curFilePath = arg.FileNames;

            // Commands are built lazily, so one that has not been read yet has nothing to notify
            // and will query its CanExecute when first created. Export and check-update are left
            // out because their CanExecute is always true.
            if (_openFileCommand != null)
            {
                _openFileCommand.RaiseCanExecuteChanged();
            }

            if (_importTemplateCommand != null)
            {
                _importTemplateCommand.RaiseCanExecuteChanged();
            }

            if (_clearTemplateCommand != null)
            {
                _clearTemplateCommand.RaiseCanExecuteChanged();
            }
       }

        #region Commands

        public ICommand OpenFileCommand
        {
            get
            {
                if (_openFileCommand == null)
                {
                    _openFileCommand = new DelegateCommand<object>(ExecuteOpenFileCommand, CanExecuteOpenFileCommand);
                }
                return _openFileCommand;
            }
        }

        private void ExecuteOpenFileCommand(object args)
        {
            // An empty list opens nothing, and in that case CanExecuteOpenFileCommand reports
            // false anyway.
            foreach (var filepath in _curFilePath)
            {
                // Starts each file with its associated program, one process per file. A file that
                // cannot be started, for example one with no associated program, is reported.
                try
                {
                    Process.Start(filepath);
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }
            }
        }

        private bool CanExecuteOpenFileCommand(object args)
        {
            if (_curFilePath.Count <= 0)
            {
                return false;
            }

            // Any missing path disables opening. For example, with two files where the second was
            // deleted, FirstOrDefault returns that path and the method returns false.
            if (_curFilePath.FirstOrDefault(f => !File.Exists(f)) != null)
            {
                return false;
            }

            return true;
        }

        public ICommand CheckUpdateCommand
        {
            get
            {
                if (_checkUpdateCommand == null)
                {
                    _checkUpdateCommand = new DelegateCommand<object>(ExecuteCheckUpdateCommand, CanExecuteCheckUpdateCommand);
                }
                return _checkUpdateCommand;
            }
        }

        private void ExecuteCheckUpdateCommand(object args)
        {
            try
            {
                // Opens a fixed web address through the shell's default handler, and any exception
                // is shown as its message.
                Process.Start("https://support.example/S_SoftwareDeliveryDetail?id=SOFTWARE_DELIVERY_ID");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private bool CanExecuteCheckUpdateCommand(object args)
        {
            return true;
        }

        public ICommand ExportTemplateCommand
        {
            get
            {
                if (_exportTemplateCommand == null)
                {
                    _exportTemplateCommand = new DelegateCommand<object>(ExecuteExportTemplateCommand, CanExecuteExportTemplateCommand);
                }
                return _exportTemplateCommand;
            }
        }

        private void ExecuteExportTemplateCommand(object args)
        {
            // The name string is the only link to the handler, so the inherited RunCommand decides
            // what "ExportTemplate" does.
            RunCommand("ExportTemplate");
        }

        private bool CanExecuteExportTemplateCommand(object args)
        {
            return true;
        }

        public ICommand ImportTemplateCommand
        {
            get
            {
                if (_importTemplateCommand == null)
                {
                    _importTemplateCommand = new DelegateCommand<object>(ExecuteImportTemplateCommand, CanExecuteImportTemplateCommand);
                }
                return _importTemplateCommand;
            }
        }

        private void ExecuteImportTemplateCommand(object args)
        {
            RunCommand("ImportTemplate");
        }

        private bool CanExecuteImportTemplateCommand(object args)
        {
            // Unlike open, import only needs a non-empty list and does not check that the files
            // exist.
            if (_curFilePath.Count <= 0)
            {
                return false;
            }

            return true;
        }

        public ICommand ClearTemplateCommand
        {
            get
            {
                if (_clearTemplateCommand == null)
                {
                    _clearTemplateCommand = new DelegateCommand<object>(ExecuteClearTemplateCommand, CanExecuteClearTemplateCommand);
                }
                return _clearTemplateCommand;
            }
        }

        private void ExecuteClearTemplateCommand(object args)
        {
            RunCommand("ClearTemplate");
        }

        private bool CanExecuteClearTemplateCommand(object args)
        {
            if (_curFilePath.Count <= 0)
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Called from the constructor after the file-change subscription.
        /// </summary>
        public void SubscribeEvent()
        {
            SubscribeWizardButtonGroupClick();
            SubscribeWizardNavPanSelItemChanged();
        }

        protected void CloseWizard(AFAMWizardButton button, bool canSaveOtherData = true)
        {
            // Nothing happens unless WantCloseWizard, given the button and false, returns true.
            // Saving comes before RaiseCloseWizard so changes are stored before the close is
            // raised.
            if (WantCloseWizard(button, false))
            {
                SaveChangeBeforeCloseWizard();
                RaiseCloseWizard(button);
            }
        }

        protected void RefreshNavigatorPane()
        {
            AFAMUtility.RefreshNavigatorPane(EventAggregator);
        }

        /// <summary>
        /// Does nothing here; being virtual, a derived class can override it to work on the given
        /// mapping.
        /// </summary>
        public virtual void PrepareRawData(RunTimeMapping mapping)
        {
        }
    }

}
