/*
 * Hub message carrying the view model of a changed action object; WinPrivacyService recalculates
 * progress on it.
 */
#nullable enable
using WinPrivacyFix.ViewModel.ViewModels;

namespace WinPrivacyFix.Model.Messages;

public sealed class ActionObjectChanged
{
  public ActionObjectViewModel ActionObjectViewModel { get; }

  public ActionObjectChanged(ActionObjectViewModel actionObjectViewModel)
  {
    ActionObjectViewModel = actionObjectViewModel;
  }
}
