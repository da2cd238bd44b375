/*
 * Handles a newsletter email form. Signup validates the input, applies a rate limit and starts an
 * off-thread HTTP POST through the nested MailChimp class, while a coroutine polls the task and
 * shows the outcome in the info label with a colour and a sound. A second coroutine started in
 * Start refills the retry allowance every 20 seconds.
 */
using BelowTheStone;
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

public class NewsletterSignup : MonoBehaviour
{
	/// <summary>
	/// Builds the subscriber JSON and posts it with Basic authentication on a worker task. A true
	/// result means the request got a response without a WebException.
	/// </summary>
	public static class MailChimp
	{
		private const string dataCenter = "";

		private const string apiKey = "";

		private const string listId = "";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<bool> AddSubscriber(string email)
		{
			// Backslashes are escaped before quotes so the backslashes added for quotes are not
			// doubled. For example, a"b becomes a\"b, and a null email becomes an empty address.
			string escapedEmail = (email ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"");
			string requestJson = "{\"email_address\": \"" + escapedEmail + "\", \"status\": \"subscribed\"}";
			// Task.Run keeps the blocking web request off Unity's main thread, and the caller
			// polls the task instead of awaiting it.
			return Task.Run(() => CallMailchimpApi("", "lists//members", requestJson, ""));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static bool CallMailchimpApi(string dataCenter, string method, string requestJson, string key)
		{
			// A BELOWTHESTONE_MAILING_SERVICE environment variable replaces the base address built
			// from dataCenter, and method is appended to whichever base is used.
			string requestUriString = (Environment.GetEnvironmentVariable("BELOWTHESTONE_MAILING_SERVICE") ?? "https://" + dataCenter + ".api.mailchimp.com/3.0/") + method;
			byte[] bytes = Encoding.UTF8.GetBytes(requestJson);
			WebRequest webRequest = WebRequest.Create(requestUriString);
			try
			{
				webRequest.ContentType = "application/json";
				SetBasicAuthHeader(webRequest, "anystring", key);
				webRequest.Method = "POST";
				webRequest.ContentLength = bytes.Length;
				Stream requestStream = webRequest.GetRequestStream();
				requestStream.Write(bytes, 0, bytes.Length);
				requestStream.Close();
				// GetResponse throws WebException for error status codes, so reaching the return
				// means the request succeeded.
				webRequest.GetResponse().Close();
				Console.WriteLine("SENT!");
				return true;
			}
			catch (WebException ex)
			{
				Console.WriteLine("ERROR!");
				// The error body, when present, is wrapped in a reader that is disposed at once,
				// which closes the stream; nothing from it is returned.
				Stream responseStream = ex.Response?.GetResponseStream();
				if (responseStream != null)
				{
					using (new StreamReader(responseStream))
					{
					}
				}
				// Only WebException is caught here. Any other exception faults the task, which
				// ShowSignupResult also reports as a failure.
				return false;
			}
		}

		private static void SetBasicAuthHeader(WebRequest request, string username, string password)
		{
			string credentials = username + ":" + password;
			// Credentials are username:password encoded to Base64, the form that Basic
			// authentication expects.
			credentials = Convert.ToBase64String(Encoding.Default.GetBytes(credentials));
			request.Headers["Authorization"] = "Basic " + credentials;
		}
	}

	private enum MessageType
	{
		info = 0,
		error = 1,
		success = 2
	}

	public TMP_InputField input;

	public TextMeshProUGUI labelInfo;

	public Color colorInfo;

	public Color colorError;

	public Color colorSuccess;

	public AudioClip soundError;

	public AudioClip soundSuccess;

	public RectTransform inputFieldLabel;

	/// <summary>
	/// Up to 10 posts are allowed per window, and SignupCooldown refills this to 10 every 20
	/// seconds.
	/// </summary>
	private int emailRetries = 10;

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void OnDisable()
	{
		// Clearing on disable means the form reopens empty and without a message.
		input.text = "";
		labelInfo.enabled = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void Start()
	{
		labelInfo.enabled = false;
		StartCoroutine(SignupCooldown());
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Signup()
	{
		// Once the allowance is used up, further attempts only show a notice until the next
		// refill.
		if (emailRetries <= 0)
		{
			ShowMessage("Spam limit exceeded, wait a few seconds before submitting again.", MessageType.info);
			SoundPlayer.PlaySound(soundError, SoundPlayer.ChannelType.ui, 1f, 1f);
		}
		else if (ValidateInput())
		{
			StartCoroutine(ShowSignupResult(AddEmail(input.text)));
			// Counted only for input that passed validation, so rejected entries do not use up the
			// allowance.
			emailRetries--;
		}
		else
		{
			SoundPlayer.PlaySound(soundError, SoundPlayer.ChannelType.ui, 1f, 1f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private Task<bool> AddEmail(string emailAddress)
	{
		return MailChimp.AddSubscriber(emailAddress);
	}

	// The post runs off the game's thread: thank the player only once the service has stored the address.
	private IEnumerator ShowSignupResult(Task<bool> post)
	{
		// Checked once per frame, and a faulted or cancelled task falls through to the failure
		// branch.
		while (!post.IsCompleted)
		{
			yield return null;
		}
		if (post.Status == TaskStatus.RanToCompletion && post.Result)
		{
			ShowMessage("Thank you for signing up, we'll keep you updated.", MessageType.success);
			SoundPlayer.PlaySound(soundSuccess, SoundPlayer.ChannelType.ui, 1f, 1f);
			TransformAnimator.PlayBlinkAnimation(labelInfo.transform, 6f, 0.2f);
		}
		else
		{
			ShowMessage("Signing up failed, please try again later.", MessageType.error);
			SoundPlayer.PlaySound(soundError, SoundPlayer.ChannelType.ui, 1f, 1f);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool ValidateInput()
	{
		if (string.IsNullOrEmpty(input.text))
		{
			ShowMessage("Please enter your email", MessageType.error);
			return false;
		}
		// A loose check: the text needs an @ and a dot anywhere, so a@b is rejected and a.b@c
		// passes.
		if (!input.text.Contains("@") || !input.text.Contains("."))
		{
			ShowMessage("Invalid email", MessageType.error);
			return false;
		}
		return true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ShowMessage(string message, MessageType messageType)
	{
		// Starts from the info colour, so any type without a match still shows in that colour.
		labelInfo.color = colorInfo;
		if (messageType == MessageType.error)
		{
			labelInfo.color = colorError;
		}
		else if (messageType == MessageType.success)
		{
			labelInfo.color = colorSuccess;
		}
		else if (messageType == MessageType.info)
		{
			labelInfo.color = colorInfo;
		}
		labelInfo.text = message;
		labelInfo.enabled = true;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void OnValueChanged()
	{
		SoundPlayer.PlaySound(SoundPlayer.SoundBank.dialogTyping, SoundPlayer.ChannelType.ui);
		TransformAnimator.PlayBlinkAnimation(inputFieldLabel, 6f, 0.05f);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private IEnumerator SignupCooldown()
	{
		while (true)
		{
			yield return new WaitForSeconds(20f);
			emailRetries = 10;
		}
	}
}
