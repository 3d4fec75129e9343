using UnityEngine;
using UnityEngine.UI;
using SSO;

namespace SSO
{
	/// <summary>
	/// Each check reports only the first rule that fails. Email and password must not be null,
	/// because their Length is read.
	/// </summary>
	public class EmailVerification
	{
		private const string FIELD_REQUIRED = "This field is required";
		private const string INVALID_EMAIL = "E-mail address is invalid";
		private const string INVALID_PASSWORD = "Password must be at least 6 characters";
		private const string PRIVACY_POLICY_NOT_ACCEPTED = "In order to register, you must agree to our privacy policy.";

		//if messageText exists, it gets display on screen for user to see

		public bool validateEmail(string email, Text messageText=null)
		{
			//validate email
			if(email.Length == 0)
			{
				//mail empty, return with termination of signup proccess
				if(messageText != null)
				{
					messageText.text = FIELD_REQUIRED;
				}
				return false;
			}

			else if (!email.Contains("@") || !email.Contains("."))
			{
				//incorrect host format, return with termination of signup proccess
				if(messageText != null)
					messageText.text=INVALID_EMAIL;
				// Any text containing both '@' and '.' passes, in any order.
				return false;
			}

			if(messageText != null)
				messageText.text = string.Empty;
			return true;

		}


		public bool validatePassword(string password, Text messageText=null)
		{
			int passwordLength = password.Length;
			// Empty input gets the required message; under 6 characters, e.g. "abcde", gets the
			// length message.
			if(passwordLength == 0)
			{
				//password empty, return with termination of signup proccess
				if(messageText != null)
				{
					messageText.text = FIELD_REQUIRED;
				}
				return false;
			}
			else if(password.Length < 6)
			{
				//password is too short
				if(messageText != null)
					messageText.text = INVALID_PASSWORD;
				return false;
			}

			if(messageText != null)
				messageText.text = string.Empty;
			return true;

		}

		/// <summary>
		/// messageText is required here. zip may be null, and any non-empty value passes.
		/// </summary>
		public bool validateZipCode(string zip, Text messageText)
		{
			if(string.IsNullOrEmpty(zip))
			{
				messageText.text=FIELD_REQUIRED;
				return false;
			}

			messageText.text = string.Empty;
			return true;
		}

		internal bool privacyPolicyAccepted(bool privacyPolicyAccepted, Text messageText)
		{
			// Success leaves messageText unchanged, unlike the other checks.
			if(privacyPolicyAccepted == true) return true;

			if(null != messageText)
			{
				messageText.text = PRIVACY_POLICY_NOT_ACCEPTED;
			}
			return false;
		}
	}
}
