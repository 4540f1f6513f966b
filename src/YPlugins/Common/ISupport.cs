/*
 * Declares native UI calls: a toast with a show time, popups with one, two or three button labels
 * tagged by a callback parameter string, and an exit prompt by language index. It pairs them with
 * On methods named like the escape, button-click and exit-attempt events.
 */
using System;

namespace YPlugins.Common
{
	/// <summary>
	/// Взаимодействие мобильного нативного приложения с Unity через message send
	/// </summary>
	public interface ISupport
	{
		event Action<string> DialogEscape;
		event Action<int, string> DialogClickBut;
		event Action<int> TryQuitApp;

		void ShowToast(int _showTime, string _message);

		void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes);
		void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo);
		void ShowPopups(string _callBackParams, string _title, string _mess, string _butYes, string _butNo, string _butLaiter);

		void ShowAppTryExit(int _language);

		void OnDialogEscape(string _callBackParams);
		void OnDialogClickBut(int _butIndex, string _callBackParams);

		void OnAppTryExit(int _result);
	}
}
