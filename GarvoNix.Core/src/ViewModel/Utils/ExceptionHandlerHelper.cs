/*
 * Shows an error dialog for an exception and, if the user asks, raises a static event that wraps
 * it as an unobserved task exception. Known exceptions get a plain error dialog and never lead to
 * a report; all others get a message offering Send Report or Cancel.
 */
using System;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Views;
using GarvoNix.Core.Properties;

namespace GarvoNix.Core.ViewModel.Utils
{
	public class ExceptionHandlerHelper
	{
		public static event EventHandler<UnobservedTaskExceptionEventArgs> UnobservedException;

		public static void SendReportAboutException(object sender, Exception exception)
		{
			// With no handler attached, the report is silently dropped.
			UnobservedException?.Invoke(sender, new UnobservedTaskExceptionEventArgs(new AggregateException(exception)));
		}

		public static async Task<bool> ShowExceptionDialogIfNeed(object sender, IDialogService dialogService, Exception exception)
		{
			if (ExceptionManager.IsKnownExceptionStatic(exception))
			{
				await dialogService.ShowError(exception, "Error", Resources.Ok, null);
			}
			else
			{
				return await dialogService.ShowMessage(
					string.Format(Resources.UnexpectedErrorMessageTemplate, exception.Message),
					Resources.Error, Resources.SendReport, Resources.Cancel, null);
			}

			// Reached only for known exceptions, so no report follows.
			return false;
		}

		public static async Task ShowEndSendReport(object sender, IDialogService dialogService, Exception exception)
		{
			var isReportNeed = await ShowExceptionDialogIfNeed(sender, dialogService, exception);
			if (isReportNeed)
			{
				SendReportAboutException(sender, exception);
			}
		}
	}
}
