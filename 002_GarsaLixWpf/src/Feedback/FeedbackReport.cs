/*
 * Wraps a FeedbackMessage for a feedback form: user edits to email, message and type are written
 * straight into the message, while a text rendering of it is captured once at construction with
 * unset fields removed. Save writes only that captured text, so later edits are not part of saved
 * output, whereas Send passes the live message on. Validation through IDataErrorInfo reports a
 * problem only for a non-empty, malformed email.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Diagnostics.Contracts;
using GarsaLix.Integration;
using GarsaLix.Wpf.Linq;

namespace GarsaLix.Wpf.Feedback
{
	public class FeedbackReport : IDataErrorInfo, INotifyPropertyChanged
	{
		FeedbackMessage _message;
		string _MachineInfo;

		public static IEnumerable<FeedbackType> UserFeedbackTypes
		{
			get
			{
				// Exception is left out so the form never offers it as a user-selectable type.
				return Enum.GetValues(typeof(FeedbackType)).Cast<FeedbackType>().Where(n => n != FeedbackType.Exception);
			}
		}

		internal FeedbackReport(FeedbackMessage message)
		{
			_message = message;
			_MachineInfo = FeedbackHelper.GetMessageText(message);
			// Drops lines for an unspecified type or a null message or email, each with its
			// trailing CRLF; for example "UserMessage=<null>\r\n" becomes empty.
			_MachineInfo = Regex.Replace(_MachineInfo, @"FeedbackType=Unspecified(?:\r\n)?|UserMessage=<null>(?:\r\n)?|ResponseEmail=<null>(?:\r\n)?", "");
		}

		public string UserEmail
		{
			[Pure]
			get { return _message.ResponseEmail; }
			set
			{
				if (value != null) value = value.Trim();
				if (_message.ResponseEmail != value) {
					_message.ResponseEmail = value;
					OnPropertyChanged("UserEmail");
				}
			}
		}

		public string UserMessage
		{
			[Pure]
			get { return _message.UserMessage; }
			set
			{
				if (_message.UserMessage != value) {
					_message.UserMessage = value;
					OnPropertyChanged("UserMessage");
				}
			}
		}

		public string MachineInformation
		{
			[Pure]
			get { return _MachineInfo; }
		}

		public FeedbackType FeedbackType
		{
			get { return _message.FeedbackType; }
			set
			{
				if (_message.FeedbackType != value) {
					_message.FeedbackType = value;
					OnPropertyChanged("FeedbackType");
				}
			}
		}

		public void Save(string filename)
		{
			// FileMode.Create overwrites any existing file of that name.
			using (var file = new FileStream(filename, FileMode.Create, FileAccess.Write)) {
				Save(file);
			}
		}

		public void Save(Stream stream)
		{
			// Disposing the writer also closes the given stream, so the caller cannot keep using
			// it afterwards.
			using (var writer = new StreamWriter(stream, Encoding.UTF8)) {
				Save(writer);
			}
		}

		public void Save(TextWriter writer)
		{
			writer.Write(_MachineInfo);
		}

		public void Send()
		{
			FeedbackHelper.SendMessage(_message);
		}

		public string Error
		{
			// Null means the object as a whole has no error; only per-property checks apply.
			get { return null; }
		}
		
		public string this[string columnName]
		{
			get
			{
				String result = null;
				// A null or empty email counts as valid, since giving one is optional.
				if (columnName == "UserEmail" &&
				    !String.IsNullOrEmpty(UserEmail) && !UserEmail.IsValidEmail()) {
					result = "The email you provided is invalid.  If you want us to be able to contact you, please correct it, otherwise leave it blank.";
				}
				return result;
			}
		}

		protected void OnPropertyChanged(string propertyName)
		{
			OnPropertyChanged(PropertyChangedHelper.Cache[propertyName]);
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			Contract.Requires<ArgumentNullException>(e != null, "e");
			var handler = PropertyChanged;
			if (handler != null) handler(this, e);
		}

		public event PropertyChangedEventHandler PropertyChanged;
	}
}
