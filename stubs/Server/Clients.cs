// Stand-in for the taxi backend, written for this project: riders' accounts, the SMS codes it
// "sends" (printed, as the phone network would deliver them) and Basic authorization.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ZensaBex.Server
{
    internal class Client
    {
        public string Phone;
        public string Password;
        public string Name;
    }

    internal class Clients
    {
        public const int CodeSeconds = 60;
        public const int WrongPassword = -12, UnknownClient = -11, CaptchaNeeded = -98, WrongCode = -97;

        readonly Dictionary<string, Client> clients = new();
        readonly Dictionary<string, (string Code, DateTime Until)> codes = new();
        readonly Random random = new();

        /// <summary>
        /// "+994 50 111-22-33" and "994501112233" are the same phone: "+994501112233".
        /// </summary>
        public static string Phone(string text) => "+" + new string((text ?? "").Where(char.IsDigit).ToArray());

        public string LastCode(string phone)
        {
            lock (this)
            {
                return codes.TryGetValue(Phone(phone), out var code) ? code.Code : null;
            }
        }

        /// <summary>
        /// 0 when a new code went out; while the last one is valid a second request needs a
        /// captcha token (any non-empty one passes).
        /// </summary>
        public int SendCode(string phone, string captchaToken)
        {
            lock (this)
            {
                phone = Phone(phone);
                if (codes.TryGetValue(phone, out var last) && last.Until > DateTime.Now && string.IsNullOrEmpty(captchaToken))
                {
                    return CaptchaNeeded;
                }
                var code = random.Next(0, 1000000).ToString("D6");
                codes[phone] = (code, DateTime.Now.AddSeconds(CodeSeconds));
                Console.WriteLine($"SMS to {phone}: {code}");
                return 0;
            }
        }

        /// <summary>
        /// The right valid code creates the client or sets its password and name.
        /// </summary>
        public int Confirm(string phone, string code, string password, string name)
        {
            lock (this)
            {
                phone = Phone(phone);
                if (!codes.TryGetValue(phone, out var sent) || sent.Code != code || sent.Until < DateTime.Now || string.IsNullOrEmpty(password))
                {
                    return WrongCode;
                }
                codes.Remove(phone);
                clients[phone] = new Client { Phone = phone, Password = password, Name = name };
                return 0;
            }
        }

        /// <summary>
        /// The client of "Basic base64(phone:password)", or null with the error code.
        /// </summary>
        public Client Authorize(string authorization, out int error)
        {
            lock (this)
            {
                error = UnknownClient;
                string pair;
                try
                {
                    pair = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring("Basic ".Length).Trim()));
                }
                catch (Exception)
                {
                    return null;
                }
                var colon = pair.IndexOf(':');
                if (colon < 0 || !clients.TryGetValue(Phone(pair.Substring(0, colon)), out var client))
                {
                    return null;
                }
                error = client.Password == pair.Substring(colon + 1) ? 0 : WrongPassword;
                return error == 0 ? client : null;
            }
        }

        public void Remove(Client client)
        {
            lock (this)
            {
                clients.Remove(client.Phone);
            }
        }
    }
}
