/*
 * Hosts the main window, whose DataContext is the application object. It plays the first
 * configured win sound at start-up and any sound the sound manager later requests. On first
 * activation it creates the player history window and starts showing notices. Notices from the
 * notice manager are queued and shown one at a time as modal dialogs on the dispatcher; the queue,
 * their texts and activeNotice share one lock, so the next notice starts only after the current
 * one closes. Card clicks deal or undeal cards through the application object.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using GarsaLix.Configuration;
using GarsaLix.Notices;
using GarsaLix.Wpf.Configuration;
using GarsaLix.Wpf.Linq;
using GarsaLix.Wpf.Feedback;

namespace GarsaLix.Wpf
{
	public partial class MainWindow : Window
	{
		#region Class Variables
		HudManager _hudManager;
		MediaPlayer _player;
		GarsaLixApplication _hh;
		/// <summary>
		/// This is set later through the dispatcher and may still be null when the window closes,
		/// hence the check in OnClosing.
		/// </summary>
		PlayerHistoryWindow _history;
		#endregion

		#region HH
		GarsaLixApplication HH { get { return _hh; } }
		#endregion

		#region Constructors
		public MainWindow()
		{
			InitializeComponent();
		}

		private void ShowSplashScreen()
		{
			SplashWindow splashScreen = new SplashWindow();
			splashScreen.Owner = this;
			splashScreen.ShowDialog();
		}
		#endregion

		#region Event Handlers

		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// this needs to be first because HH is wired up with Xaml
			this._hh = App.Current.HH;

			// wire up HH
			DataContext = this.HH;

			this._player = new MediaPlayer();
			this._player.MediaEnded += MediaPlayer_MediaEnded;
			this.HH.SoundManager.PlaySound += SoundManager_PlaySound;
			try
			{
				// do we have a welcome sound?
				SoundFileElementCollection winSounds = HHSettingsManager.Default.Sounds.WinSoundFiles;
				// Only the first configured win sound is played; an empty list simply skips it,
				// and a bad path is swallowed by the catch below.
				if (winSounds.Count > 0)
				{
					SoundFileElement element = winSounds[0];
					string winSoundFilename = element.Path;
					// new Uri needs an absolute path; a relative one throws here, and the catch
					// below swallows it.
					this._player.Open(new Uri(winSoundFilename));
					this._player.Play();
				}
			}
			catch (Exception)
			{
				// cannot load welcome sound
			}

			// initialize hud manager
			_hudManager = new HudManager(HH.PokerNetworkManager);
		}

		protected override void OnActivated(EventArgs e)
		{
			base.OnActivated(e);

			if (firstLoad)
			{
				firstLoad = false;

				// An unregistered license adds a notice that, when it is processed, shows the
				// splash screen.
				if (!HH.LicenseManager.License.IsRegistered)
				{
					HH.NoticeManager.AddUnregisteredNotice();
				}

				// Creating the history window is queued on the dispatcher, so it runs after this
				// activation returns.
				Action ShowSplashAction =
					() =>
					{
						_history = InitializePlayerHistoryWindow();
					};

				this.Dispatcher.BeginInvoke(ShowSplashAction);

				// Existing notices are queued before the handler is attached; after that, new ones
				// arrive only through NoticeCollection_Changed.
				foreach (Notice notice in _hh.NoticeManager.Notices)
				{
					EnqueueNotice(notice);
				}

				this._hh.NoticeManager.Notices.CollectionChanged += NoticeCollection_Changed;
				
				// Ensure we are in the correct working area in the case that the user
				// was connected to the application remotely from another Monitor.
				this.EnsureIsInWorkingArea();

				// Ensure that the extensions are loaded.
				this.HH.BeginLoadExtensions();
			}
		}

		private PlayerHistoryWindow InitializePlayerHistoryWindow()
		{
			var history = new PlayerHistoryWindow()
			{
				DataContext = HH,
				Owner = this
			};

			return history;
		}

		/// <summary>
		/// This is cleared on the first OnActivated, so the start-up work there runs once even
		/// though Activated fires on every focus gain.
		/// </summary>
		bool firstLoad = true;

		void MediaPlayer_MediaEnded(object sender, EventArgs e)
		{
			try
			{
				// Closing releases the media once it has played to the end.
				this._player.Close();
			}
			catch (Exception)
			{
				//user closed history window; or player is disposed
			}
		}

		void SoundManager_PlaySound(object sender, PlaySoundEventArgs e)
		{
			// only 1 dispatcher = this window... but the MediaPlayer seems to need this
			Action action = () =>
			{
				try
				{
					this._player.Open(new Uri(e.Filename));
					this._player.Play();
				}
				catch (Exception)
				{
					//user closed history window; or player is disposed
				}
			};

			// Open and Play run on the player's dispatcher, whichever thread raised the event.
			this._player.Dispatcher.BeginInvoke(action);
		}

		// Launch a browser when the about box URLs are clicked.
		private void OnRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// The navigation is marked handled only when the browser launch succeeds.
				Process.Start(e.Uri.ToString());
				e.Handled = true;
			}
			catch (Exception)
			{
				// Don't crash                
			}
		}

		// Command handlers
		private void Help_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				String helpFile = "help.html";
				// help.html is looked up next to the application assembly, not in the working
				// directory.
				String executingLocation = typeof(MainWindow).Assembly.Location;
				String executingDirectory = Path.GetDirectoryName(executingLocation);
				String helpPath = Path.Combine(executingDirectory, helpFile);

				if (File.Exists(helpPath))
				{
					Process.Start(helpPath);
				}
				else
				{
					HH.NoticeManager
						.AddNotice("Garsalix is unable to find find help file; the file might have been deleted."
							+ Environment.NewLine + "Please try reinstalling Garsalix.  If the problem persists,"
							+ Environment.NewLine + "contact us about it via the about tab.");
				}
			}
			catch (Win32Exception)
			{
				// Process.Start throws Win32Exception when the file exists but cannot be opened,
				// for example when no program is associated with it; that case gets the same kind
				// of notice as a missing file.
				HH.NoticeManager
					.AddNotice("Garsalix is unable to load the help file; the file might have been deleted."
						+ Environment.NewLine + "Please try reinstalling Garsalix.  If the problem persists,"
						+ Environment.NewLine + "contact us about it via the about tab.");
			}
			catch (Exception ex)
			{
				HH.NoticeManager.AddErrorReport(ex);
			}
		}

		void NoticeCollection_Changed(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only additions are queued; removals, replacements and resets leave the queue and any
			// dialog already shown untouched.
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (var notice in e.NewItems)
					{
						EnqueueNotice((Notice)notice);
					}
					break;

				default:
					break;
			}
		}

		readonly System.Collections.Generic.Queue<Notice> noticeQueue
			= new System.Collections.Generic.Queue<Notice>();

		/// <summary>
		/// The text of each queued notice's message. The message is a Run owned by the thread
		/// that added the notice, so it is read there and the UI thread shows only this text.
		/// </summary>
		readonly Dictionary<Notice, string> noticeTexts = new Dictionary<Notice, string>();

		void EnqueueNotice(Notice notice)
		{
			Inline message = notice.Message;
			// A notice with no message stores null as its text.
			string text = (message != null) ? new TextRange(message.ContentStart, message.ContentEnd).Text : null;
			lock (noticeQueue)
			{
				noticeTexts[notice] = text;
				noticeQueue.Enqueue(notice);
			}
			// A dialog starts only if none is active, so a burst of notices is shown one after
			// another in arrival order.
			ProcessNoticeQueue();
		}

		Notice activeNotice;

		void ProcessNoticeQueue()
		{
			lock (noticeQueue)
			{
				// activeNotice stays non-null from dequeue until ProcessNotice finishes, which
				// keeps at most one dialog pending or open.
				if ((noticeQueue.Count > 0) && (activeNotice == null))
				{
					activeNotice = noticeQueue.Dequeue();
					BeginProcessNotice(activeNotice);
				}
			}
		}

		void BeginProcessNotice(Notice notice)
		{
			Action<Notice> processAction = ProcessNotice;
			// Asynchronous dispatch keeps EnqueueNotice from blocking on a modal dialog, and
			// notices queued from other threads are shown on the UI thread.
			Dispatcher.BeginInvoke(processAction, notice);
		}

		void ProcessNotice(Notice notice)
		{
			// Do not use ShowActivated in TaskDialog, or we get an exception
			this.Activate();

			// The type tests run in this order; a notice of any other type is closed without being
			// shown.
			if (notice is AlertNotice)
			{
				ProcessAlert((AlertNotice)notice);
			}
			else if (notice is YesNoChoiceNotice)
			{
				ProcessYesNoChoiceNotice((YesNoChoiceNotice)notice);
			}
			else if (notice is YesNoCancelChoiceNotice)
			{
				ProcessYesNoCancelChoiceNotice((YesNoCancelChoiceNotice)notice);
			}
			else if (notice is ErrorReportNotice)
			{
				ProcessErrorReport((ErrorReportNotice)notice);
			}
			else if (notice is UnregisteredNotice)
			{
				ProcessUnregisteredNotice((UnregisteredNotice)notice);
			}

			// After the dialog returns, the notice's text entry is dropped and activeNotice is
			// cleared under the lock, then the next queued notice is started.
			notice.Close();
			lock (noticeQueue)
			{
				noticeTexts.Remove(notice);
				activeNotice = null;
			}
			ProcessNoticeQueue();
		}

		string GetNoticeText(Notice notice)
		{
			lock (noticeQueue)
			{
				// This throws KeyNotFoundException for a notice that did not pass through
				// EnqueueNotice, since that is the only place texts are stored.
				return noticeTexts[notice];
			}
		}

		void ProcessAlert(AlertNotice notice)
		{
			MessageBox.Show(this, GetNoticeText(notice), "GarsaLix", MessageBoxButton.OK, notice.Image);
		}

		void ProcessYesNoChoiceNotice(YesNoChoiceNotice notice)
		{
			MessageBoxResult result = MessageBox.Show(this, GetNoticeText(notice), "GarsaLix", MessageBoxButton.YesNo, MessageBoxImage.Question);

			switch (result)
			{
				case MessageBoxResult.Yes:
					// Choices are positional: index 0 answers Yes, 1 answers No and, for the
					// three-button notice, 2 answers Cancel.
					Choice yesChoice = notice.Choices[0];
					yesChoice.Activate();
					break;

				case MessageBoxResult.No:
					Choice noChoice = notice.Choices[1];
					noChoice.Activate();
					break;

				default:
					break;
			}
		}

		void ProcessYesNoCancelChoiceNotice(YesNoCancelChoiceNotice notice)
		{
			MessageBoxResult result = MessageBox.Show(this, GetNoticeText(notice), "GarsaLix", MessageBoxButton.YesNoCancel, MessageBoxImage.Question);

			switch (result)
			{
				case MessageBoxResult.Yes:
					Choice yesChoice = notice.Choices[0];
					yesChoice.Activate();
					break;

				case MessageBoxResult.No:
					Choice noChoice = notice.Choices[1];
					noChoice.Activate();
					break;

				case MessageBoxResult.Cancel:
					Choice cancelChoice = notice.Choices[2];
					cancelChoice.Activate();
					break;

				default:
					break;
			}
		}

		void ProcessErrorReport(ErrorReportNotice notice)
		{
			// The report is built against the assembly that defines PokerCalculator.
			var feedback = FeedbackMessage.FromException(
				typeof(PokerCalculator).Assembly,
				notice.Exception);
			ErrorReportWindow dialog = new ErrorReportWindow(feedback);
			dialog.Title = notice.Title;
			dialog.Owner = this;
			dialog.ShowDialog();
		}

		void ProcessUnregisteredNotice(UnregisteredNotice notice)
		{
			// The notice's contents are not used; it only opens the modal splash screen.
			ShowSplashScreen();
		}
		
		private void VisualCommands_ChooseWindowBackgroundColor_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();
			System.Windows.Forms.DialogResult result = dialog.ShowDialog();

			if (result == System.Windows.Forms.DialogResult.OK)
			{
				// ToArgb puts alpha in the top byte, so the stored string is #AARRGGBB; for
				// example, opaque red becomes #FFFF0000.
				WpfSettingsManager.Default.Miscellaneous.WindowBackgroundColor
					= String.Format("#{0:X8}", dialog.Color.ToArgb());
			}
		}

		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing(e);
			if (_history != null)
			{
				// The owned history window is shut down along with the main window.
				_history.ForceClose();
			}
		}

		private void DeckCard_Click(object sender, RoutedEventArgs e)
		{
			var deckCard = (DeckCard)((FrameworkElement)sender).DataContext;
			// The clicked element's DataContext must be a DeckCard or the cast throws, and a card
			// is dealt only when the application allows another card.
			if (HH.CanDealCard())
			{
				HH.DealCard(deckCard.Card);
			}
		}

		private void DealtCard_Click(object sender, RoutedEventArgs e)
		{
			var card = ((FrameworkElement)sender).DataContext as Card;
			if (HH.CanUndealCard(card))
			{
				HH.UndealCard(card);
			}
		}

		private void Reset_Click(object sender, RoutedEventArgs e)
		{
			HH.ResetGame();
		}

		private void Feedback_Click(object sender, RoutedEventArgs e)
		{
			var feedback = new FeedbackWindow();
			feedback.Owner = this;
			feedback.ShowDialog();
		}

		private void InspectionCommands_ShowInspector_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Marking the event handled stops routing, so no ancestor can enable the inspector
			// command.
			e.CanExecute = false;
			e.Handled = true;
		}

		private void InspectionCommands_ShowInspector_Executed(object sender, ExecutedRoutedEventArgs e)
		{
		}
		#endregion
	}
}
