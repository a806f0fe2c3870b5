/*
 * Keeps the application's queue of pending notices and lets callers add alerts, yes/no prompts,
 * error reports and an unregistered notice. Every add path ends in AddNotice(Notice), which
 * subscribes to the notice's Closed event and appends the notice under the collection's lock.
 * Consumers read the queue through Notices, a read-only view over the same list.
 */
namespace GarsaLix.Notices {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Composition;
  using System.Windows;
  using System.Windows.Documents;
  
  using Collections;
  
using T = global::System.String;

/// <summary>
/// MEF export of GarsaLixApplication's one instance (the catalog never creates this class), so every
/// importer posts to the same queue.
/// </summary>
[PartNotDiscoverable]
[Export]
public class NoticeManager {
  
public NoticeManager() {
  _notices = new BlockingObservableCollection<Notice>();
  // The view wraps _notices itself, so it shows later additions and removals. It is created once
  // and returned by every Notices call.
  _roNotices = new BlockingReadOnlyObservableCollection<Notice>(_notices);
}

private BlockingObservableCollection<Notice> _notices;
private BlockingReadOnlyObservableCollection<Notice> _roNotices;
/// <summary>
/// The title used by the overloads that take none.
/// </summary>
private T _defaultTitle = "GarsaLix";

public BlockingReadOnlyObservableCollection<Notice> Notices { get { return _roNotices; } }

public void AddNotice(Notice notice) {
  // The handler is subscribed before the add, so it is attached by the time the notice appears in
  // the collection.
  notice.Closed += Notice_Closed;
  using (_notices.GetLock()) {
    _notices.Add(notice);
  }
}
public void AddErrorReport(Exception report) {
  using (_notices.GetLock()) {
    AddNotice(new ErrorReportNotice(report, "GarsaLix Error"));
  }
}

/// <summary>
/// Removes a notice that reports itself closed; AddNotice subscribes it to every notice's event.
/// </summary>
private void Notice_Closed(object sender, EventArgs e) {
  var notice = (Notice)sender;
  using (_notices.GetLock()) {
    _notices.Remove(notice);
  }
}

public void AddNotice(T message) {
  AddNotice(message, MessageBoxImage.None);
}
public void AddNotice(T message, T title) {
  AddNotice(message, title, MessageBoxImage.None);
}
public void AddNotice(T message, MessageBoxImage image) {
  AddNotice(message, _defaultTitle, image);
}
/// <summary>
/// Plain text is wrapped in a Run so it reaches the Inline overload, which builds the AlertNotice.
/// </summary>
public void AddNotice(T message, T title, MessageBoxImage image) {
  AddNotice(new Run(message), title, image);
}
public void AddNotice(Inline message, T title, MessageBoxImage image) {
  AddNotice(new AlertNotice(message, title, image));
}
public void AddYesNoChoice(T message, Action yesAction, Action noAction) {
  AddYesNoChoice(message, _defaultTitle, yesAction, noAction);
}
public void AddYesNoChoice(T message, T title, Action yesAction, Action noAction) {
  AddNotice(new YesNoChoiceNotice(new Run(message), title, yesAction, noAction));
}
public void AddYesNoCancelChoice(T message, T title, Action yesAction, Action noAction, Action cancelAction) {
  AddNotice(new YesNoCancelChoiceNotice(new Run(message), title, yesAction, noAction, cancelAction));
}
public void AddUnregisteredNotice() {
  AddNotice(new UnregisteredNotice());
}

}
}
