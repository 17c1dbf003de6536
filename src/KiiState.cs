/// <summary>
/// Login and account states: success, in progress, failure, and specific error outcomes.
/// </summary>
public enum KiiState
{
	LoginSuccess, Logining, LoginFailure, 
	AccountExistError,AccountPwdError, EmailNotFound,
	EmailHasBeenUsed,ChangePwdError,DeleteMacAddressError,
	BindEmailSuccess, LogOut
};
