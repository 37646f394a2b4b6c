// Stand-in for the host application framework's wizard window (BelneLia.TorroRex.UI.Infrastructure):
// shows the wizard's header, its steps in a navigator, the current step's view with its own
// buttons, and the wizard buttons that the step shows and enables.
using BelneLia.TorroRex.Utility;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BelneLia.TorroRex.UI.Infrastructure
{
    public class AFAMWizardWindow : Window
    {
        private static readonly AFAMWizardButton[] WizardButtons =
        {
            AFAMWizardButton.Back, AFAMWizardButton.Next, AFAMWizardButton.Finished, AFAMWizardButton.Cancel, AFAMWizardButton.Help
        };

        private readonly TextBlock _header = new TextBlock { FontSize = 16, Margin = new Thickness(8) };
        private readonly ListBox _navigator = new ListBox { Width = 220, Margin = new Thickness(8) };
        private readonly ContentControl _workspace = new ContentControl { Margin = new Thickness(8) };
        private readonly StackPanel _stepButtons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
        private readonly StackPanel _wizardButtons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8) };
        private AFAMWizardViewModel _viewModel;
        private bool _refreshing;

        public AFAMWizardWindow()
        {
            Width = 1000;
            Height = 650;

            var bottom = new DockPanel();
            DockPanel.SetDock(_stepButtons, Dock.Left);
            bottom.Children.Add(_stepButtons);
            _wizardButtons.HorizontalAlignment = HorizontalAlignment.Right;
            bottom.Children.Add(_wizardButtons);

            var root = new DockPanel();
            DockPanel.SetDock(_header, Dock.Top);
            DockPanel.SetDock(bottom, Dock.Bottom);
            DockPanel.SetDock(_navigator, Dock.Left);
            root.Children.Add(_header);
            root.Children.Add(bottom);
            root.Children.Add(_navigator);
            root.Children.Add(_workspace);
            Content = root;

            _navigator.SelectionChanged += Navigator_SelectionChanged;
        }

        public AFAMWizardViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged -= ViewModel_PropertyChanged;
                    _viewModel.CloseRequested -= ViewModel_CloseRequested;
                }
                _viewModel = value;
                if (_viewModel != null)
                {
                    _viewModel.PropertyChanged += ViewModel_PropertyChanged;
                    _viewModel.CloseRequested += ViewModel_CloseRequested;
                }
                Refresh();
            }
        }

        private void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Refresh();
        }

        private void ViewModel_CloseRequested(object sender, AFAMWizardCloseEventArgs e)
        {
            Close();
        }

        private void Navigator_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_refreshing || _viewModel == null || _navigator.SelectedIndex < 0)
            {
                return;
            }
            _viewModel.SelectStep(_viewModel.Steps[_navigator.SelectedIndex]);
            Refresh();
        }

        private void Refresh()
        {
            if (_viewModel == null)
            {
                return;
            }
            _refreshing = true;
            Title = _viewModel.HeaderText;
            _header.Text = _viewModel.HeaderText;
            _navigator.ItemsSource = _viewModel.Steps.Select(s => s.NavPaneTitle).ToList();
            AFAMWizardStep step = _viewModel.CurrentStep;
            _navigator.SelectedIndex = _viewModel.Steps.IndexOf(step);
            _workspace.Content = step?.WorkspaceCtrl;

            _stepButtons.Children.Clear();
            if (step?.WorkspaceCtrl?.CustomerizedButtons != null)
            {
                foreach (Button button in step.WorkspaceCtrl.CustomerizedButtons)
                {
                    (button.Parent as Panel)?.Children.Remove(button);
                    button.Margin = new Thickness(0, 0, 5, 0);
                    _stepButtons.Children.Add(button);
                }
            }

            _wizardButtons.Children.Clear();
            if (step != null)
            {
                foreach (AFAMWizardButton kind in WizardButtons.Where(b => step.VisiableButton.HasFlag(b)))
                {
                    var button = new Button
                    {
                        Content = kind.ToString(),
                        MinWidth = 75,
                        Margin = new Thickness(5, 0, 0, 0),
                        IsEnabled = step.EnabledButton.HasFlag(kind),
                        IsDefault = step.DefaultButton == kind
                    };
                    button.Click += (s, e) => _viewModel.ClickButton(kind);
                    _wizardButtons.Children.Add(button);
                }
            }
            _refreshing = false;
        }
    }
}
