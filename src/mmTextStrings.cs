namespace MoneyManager
{
	/// <summary>
	/// Texts of the program's message boxes.
	/// </summary>
	public class mmTextStrings
	{
		public const string messageBoxHeader = "Money Manager";
		public const string messageBoxConfirm = "Please Confirm";
		public const string messageBoxPayeeIsBeingUsed = "This payee is used by transactions or bills and cannot be deleted.";
		public const string messageBoxPayeeIsAccount = "This payee is an account and cannot be deleted.";
		public const string messageBoxDeleteTransConfirm = "Do you want to delete the selected transaction?";
		public const string messageBoxDeleteInvConfirm = "Do you want to delete the selected investment and all its transactions?";
		public const string messageBoxDeletePortfolioAccount = "Do you want to delete this portfolio account and all its investments?";
	}
}
