/*
 * Backs the file-selection step of the assay converter wizard. It keeps the chosen input files,
 * reads them into PIMSAssay objects that share one RunTimeMapping, and can merge a saved .map
 * template into that mapping. Setting FileName or FileNames publishes AFAMInputFileChangedEvent.
 * The shared mapping is handed to sibling steps through PrepareRawData when the user leaves this
 * step, when UpdateWizard runs, or after a template import. ImportTemplate does nothing until
 * PimsAssay has been set, for example by CreateMapping.
 */
using BelneLia.TorroRex.UI.Infrastructure;
using BelneLia.TorroRex.Utility;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Composite.Presentation.Commands;
using Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

namespace AFAMAssayConverter
{
	public class AFAMOpenFileViewModel : AFAMAssayConverterWzdWorkspaceBaseViewModel, IAfamSelectFileViewModel
	{
		private PIMSAssay _pimsAssay;
		private string fileName = string.Empty;
		private ObservableCollection<string> fileNames = new ObservableCollection<string>();
		private string _templateFileName = string.Empty;
		private Dictionary<string, List<PIMSAssay>> _coverterAssays = new Dictionary<string, List<PIMSAssay>>();
		public AFAMOpenFileViewModel(IUnityContainer container, IEventAggregator eventAggregator)
			: base(container, eventAggregator)
		{
			this.UnityContainer = container; this.EventAggregator = eventAggregator;
			Type = "AFAMWizardSelectFileViewModel";
		}

		public PIMSAssay PimsAssay
		{
			get { return _pimsAssay; }
			set { _pimsAssay = value; }
		}

		public override void ButtonGroupClick(object sender, AFAMWizardButtonGroupClickEventArgs e)
		{
			// Clicks meant for other steps are ignored. Next does nothing here, and Cancel closes
			// the wizard.
			if (!string.Equals(e.CurrentStepVMType, Type))
			{
				return;//not target step
			}

			if (e.ClickedButton == AFAMWizardButton.Next)
			{
			}
			else if (e.ClickedButton == AFAMWizardButton.Cancel)
			{
				#region cancel
				this.CloseWizard(e.ClickedButton, false);
				#endregion cancel
			}
		}

		/// <summary>
		/// when user select another step, prepare the datatable related with the PIMSAssay for that step.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void NavPanSelItemChanged(object sender, AFAMWizardNavPanSelItemChangedEventArgs e)
		{
			// Runs only when leaving this step, so the step being entered gets its raw data from
			// the current mapping.
			if (!string.Equals(e.OldVmType, Type))
			{
				return;//not target step
			}

			AFAMAssayConverterWzdWorkspaceBaseViewModel step = FindChildViewModel(e.NewVmType) as AFAMAssayConverterWzdWorkspaceBaseViewModel;
			if (step != null && PimsAssay != null)
			{
				step.PrepareRawData(PimsAssay.Mapping);
			}
		}

		public string FileName
		{
			get { return fileName; }
			set
			{
				fileName = value;
				OnPropertyChanged("FileName");
				EventAggregator.GetEvent<AFAMInputFileChangedEvent>()
					.Publish(new AFAMInputFileChangedEventArgs()
					{
						FileNames = new List<string>() { FileName }
					});
			}
		}


		public ObservableCollection<string> FileNames
		{
			set
			{
				fileNames = value;
				OnPropertyChanged("FileNames");
				EventAggregator.GetEvent<AFAMInputFileChangedEvent>()
					.Publish(new AFAMInputFileChangedEventArgs()
					{
						FileNames = FileNames.ToList()
					});
			}
			get { return fileNames; }
		}

		public string TemplateFileName
		{
			set
			{
				_templateFileName = value;
				this.OnPropertyChanged("TemplateFileName");
			}
			get { return _templateFileName; }
		}

		/// <summary>
		/// Key is file name, Value is PIMSAssay list
		/// </summary>
		public Dictionary<string, List<PIMSAssay>> CoverterAssays
		{
			set
			{
				_coverterAssays = value;
				this.OnPropertyChanged("CoverterAssays");
			}
			get { return _coverterAssays; }
		}

		/// <summary>
		/// Command names not listed here are ignored.
		/// </summary>
		public override void RunCommand(string commandname, object args)
		{
			switch (commandname)
			{
				case "ClearTemplate": ClearTemplate(); break;
				case "CreateMapping": CreateMapping(); break;
				case "ImportTemplate": ImportTemplate(); break;
				case "UpdateWizard": UpdateWizardStatus(); break;
			}
		}

		public void UpdateWizardStatus()
		{
			if (Parent != null)
			{
				foreach (IAfamViewModel step in Parent.Children)
				{
					if (!string.Equals(Type, step.Type))
					{
						AFAMAssayConverterWzdWorkspaceBaseViewModel viewModel = step as AFAMAssayConverterWzdWorkspaceBaseViewModel;
						if (viewModel != null && PimsAssay != null)
						{
							viewModel.PrepareRawData(PimsAssay.Mapping);
						}
					}
				}
			}

			// update wizard buttons
			if (this.IsCompleted == true)
			{
				// When the step is complete, the last argument adds Next alongside Cancel, and the
				// second argument is New instead of Cancel.
				OnUpdateWizard(true, AFAMWizardButton.New, AFAMWizardButton.New, AFAMWizardButton.Next | AFAMWizardButton.Cancel);
			}
			else
			{
				OnUpdateWizard(true, AFAMWizardButton.Cancel, AFAMWizardButton.New, AFAMWizardButton.Cancel);
			}
		}

		public void ClearTemplate()
		{
			// With Mapping null, CreateMapping starts from a new assay and an empty mapping and
			// re-reads every file, which drops template data.
			PimsAssay.Mapping = null;
			CreateMapping();
			TemplateFileName = string.Empty;//clear Template FileName

		}
		/// <summary>
		/// PimsAssay is reused when it already has a mapping. That mapping is kept unless it has no
		/// cuts and no property instances, in which case a new RunTimeMapping replaces it. Every
		/// file is read against this one mapping, so cut data from all files merges into it.
		/// </summary>
		private void CreateMapping()
		{
			CoverterAssays.Clear();// clear the assay dictionary by file

			PIMSCSVReader cvtRdr = new PIMSCSVReader();
			this.UnityContainer.BuildUp(cvtRdr);
			PIMSAssay assay = new PIMSAssay();
			this.UnityContainer.BuildUp(assay);
			if (PimsAssay != null && PimsAssay.Mapping != null)
			{
				assay = PimsAssay;
			}

			RunTimeMapping mapping = new RunTimeMapping();
			if (assay.Mapping == null || (assay.Mapping.Cuts.Count <= 0 && assay.Mapping.PropertyInstances.Count <= 0))
			{
				assay.Mapping = mapping;
			}
			else
			{
				mapping = assay.Mapping;
			}

			List<string> failList = new List<string>();
			foreach (string fileName in FileNames)
			{
				List<PIMSAssay> assays = cvtRdr.GetAssay(fileName, mapping);
				if (assays == null || assays.Count <= 0)
				{
					failList.Add(fileName);
					continue;
				}

				// Each assay is stored under its file's key, so a file yielding three assays maps
				// to a list of three.
				foreach (var item in assays)
				{
					PIMSPropertyInstance fvt = item.GetPropertyInstanceByCode("IFVT"); //merge cut
					List<PIMSPropCutData> instanceFvts = item.GetFvtData();
					// An assay without IFVT first gets an empty one, so every assay's FVT data
					// reaches MergeCutData.
					if (fvt != null)
					{
						mapping.MergeCutData(fvt, instanceFvts);
					}
					else
					{
						item.InsertEmptyProperty("IFVT", "C");
						fvt = item.GetPropertyInstanceByCode("IFVT");
						instanceFvts = item.GetFvtData();
						mapping.MergeCutData(fvt, instanceFvts);
					}

					//merge
					if (CoverterAssays.ContainsKey(fileName))
					{
						CoverterAssays[fileName].Add(item);
					}
					else
					{
						CoverterAssays.Add(fileName, new List<PIMSAssay>() { item });
					}
				}
			}

			// Remove failed assay file name
			foreach (string str in failList)
			{
				// Failed names are removed after the loop because removing from FileNames while
				// enumerating it would throw. Removal goes through the collection rather than the
				// setter, so no AFAMInputFileChangedEvent is published for it.
				FileNames.Remove(str);
			}

			// Cut filling and the hypo start point are applied only after every file has been
			// merged.
			assay.FillAllCut();
			assay.SetHypoStartPoint();
			PimsAssay = assay;
		}
		public void ImportTemplate()
		{
			if (PimsAssay == null) { return; }

			OpenFileDialog dlg = new OpenFileDialog();
			dlg.DefaultExt = "map";
			dlg.Filter = "Converter Mapping (*.map)|*.map";
			bool? result = dlg.ShowDialog();
			if (result.HasValue && result.Value)
			{
				XmlSerializer xms = new XmlSerializer(typeof(RunTimeMapping));
				RunTimeMapping mapping;
				// The file is closed even when it is not a mapping and Deserialize throws.
				using (FileStream fs = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
				{
					// DTDs are rejected and no external resources are resolved, so a file
					// containing a DTD makes reading throw.
					XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings() { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
					mapping = xms.Deserialize(reader) as RunTimeMapping;
				}

				List<PIMSCut> NeedUpdateList = new List<PIMSCut>();

				// Merges the template into the current mapping and fills NeedUpdateList with the
				// cuts later passed to the component step's UpdateFVT command.
				PimsAssay.Mapping.MergeAndSearchNeedUpdateCut(mapping, NeedUpdateList);
				AFAMAssayConverterWzdWorkspaceBaseViewModel tmp = this.FindChildViewModel("AFAMWizardMapCompViewModel") as AFAMAssayConverterWzdWorkspaceBaseViewModel;
				if (tmp != null)
				{
					if (NeedUpdateList.Count > 0)
					{
						((AFAMBasicViewModel)tmp).RunCommand("UpdateFVT", NeedUpdateList);
						// Reordering by IFVT comes before PrepareRawData, so the component grid is
						// built from the sorted mapping.
						PimsAssay.Mapping.OrderByPropertyData("IFVT", true);
					}
					tmp.PrepareRawData(PimsAssay.Mapping);
				}

				tmp = this.FindChildViewModel("AFAMWizardMapPropViewModel") as AFAMAssayConverterWzdWorkspaceBaseViewModel;
				if (tmp != null)
				{
					tmp.PrepareRawData(PimsAssay.Mapping);
				}

				// The path is stored on the mapping and in TemplateFileName, which raises a change
				// notification.
				PimsAssay.Mapping.TemplateFile = dlg.FileName;
				TemplateFileName = dlg.FileName;
			}
		}

		public override bool IsCompleted
		{
			get
			{
				// Complete once an assay exists and at least one file remains.
				if (PimsAssay != null && FileNames.Count > 0)
					return true;
				return false;
			}
		}

	}
}
