// J32: the newsletter signup validates the address, posts the subscriber to the mailing service and limits repeated sends.
using System;
using System.Threading;
using MailingServiceStandIn;
using TMPro;
using UnityEngine;
using Xunit;

namespace BelowTheStone.Tests
{
    public class NewsletterSignupTests : EngineTest
    {
        /// <summary>
        /// The mailing service runs locally; its address reaches the component through the
        /// BELOWTHESTONE_MAILING_SERVICE environment variable.
        /// </summary>
        private readonly MailingListService service = new MailingListService();
        private readonly NewsletterSignup signup;

        /// <summary>
        /// The variable is set before the component is created, and one frame is stepped so the
        /// component starts with it in place.
        /// </summary>
        public NewsletterSignupTests()
        {
            Environment.SetEnvironmentVariable("BELOWTHESTONE_MAILING_SERVICE", service.Address);
            var go = new GameObject("Newsletter", typeof(NewsletterSignup));
            signup = go.GetComponent<NewsletterSignup>();
            signup.input = new GameObject("Input", typeof(TMP_InputField)).GetComponent<TMP_InputField>();
            signup.labelInfo = new GameObject("Label", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            EngineHost.Step();
        }

        /// <summary>
        /// Clears the variable and stops the service so later tests see neither.
        /// </summary>
        public override void Dispose()
        {
            Environment.SetEnvironmentVariable("BELOWTHESTONE_MAILING_SERVICE", null);
            service.Dispose();
            base.Dispose();
        }

        // A valid address is answered once the post is done, so frames run until the label is set.
        private string Send(string address)
        {
            signup.labelInfo.text = "";
            signup.input.text = address;
            signup.Signup();
            // Steps up to 500 frames with a 10 ms sleep each, about five seconds, stopping as soon
            // as the label is set.
            for (int i = 0; i < 500 && signup.labelInfo.text == ""; i++)
            {
                Thread.Sleep(10);
                EngineHost.Step();
            }
            return signup.labelInfo.text;
        }

        [Fact]
        public void ValidAddressIsPostedAndThanked()
        {
            Assert.StartsWith("Thank you for signing up", Send("miner@example.org"));
            Assert.Equal(new[] { "miner@example.org" }, service.Subscribers);
        }

        [Fact]
        public void EmptyOrInvalidAddressesShowTheirErrorAndPostNothing()
        {
            Assert.Equal("Please enter your email", Send(""));
            Assert.Equal("Invalid email", Send("miner-at-example"));
            Assert.True(signup.labelInfo.enabled);
            Assert.Empty(service.Subscribers);
        }

        [Fact]
        public void MoreThanTenSendsWithinTheCooldownShowTheSpamMessageUntilItEnds()
        {
            // Ten sends fill the limit; the eleventh is refused with the spam message and is not
            // posted, so the service holds ten subscribers.
            for (int i = 0; i < 10; i++)
            {
                Send("miner" + i + "@example.org");
            }
            Assert.StartsWith("Spam limit exceeded", Send("late@example.org"));
            Assert.Equal(10, service.Subscribers.Length);
            // After 60 * 21 = 1260 frames the cooldown has run out and the same address is
            // accepted.
            EngineHost.Step(60 * 21);
            Assert.StartsWith("Thank you", Send("late@example.org"));
        }

        [Fact]
        public void AFailedSendTakesTheCodesErrorPath()
        {
            // With the service stopped before the send, the post fails and the code shows its
            // failure message.
            service.Dispose();
            Assert.StartsWith("Signing up failed", Send("miner@example.org"));
            Assert.Empty(service.Subscribers);
        }
    }
}
