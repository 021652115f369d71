// Stand-in for the card-payment provider (AssetPayments shaped), written for this project: it
// creates a card-check transaction with a small HTML form; the submitted form is declined (redirect
// to .../failed) unless a test's own call has set it to be paid, and only a paid transaction gives
// back a card (payment token and mask).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace ZensaBex.Server
{
    internal class CardProvider
    {
        /// <summary>
        /// TransactionRequestURL: POST creates a transaction, GET /{id} reads it.
        /// </summary>
        public const string Transactions = "/assetpayments/transactions";

        class Transaction
        {
            public string Id, Email;
            public string Status = "pending";
            public bool Approved;
            public CardInfo Card;
        }

        readonly Dictionary<string, Transaction> transactions = new();
        bool approveAll;

        public void SetPaid(string transactionId, bool paid)
        {
            lock (this)
            {
                if (transactionId == null)
                {
                    approveAll = paid;
                }
                else
                {
                    transactions[transactionId].Approved = paid;
                }
            }
        }

        /// <summary>
        /// Whether the token is a card this provider saved for a paid transaction.
        /// </summary>
        public bool Issued(Guid? token)
        {
            lock (this)
            {
                return token != null && transactions.Values.Any(t => t.Card?.PaymentToken == token);
            }
        }

        Transaction Create(string email)
        {
            lock (this)
            {
                var transaction = new Transaction { Id = Guid.NewGuid().ToString("N"), Email = email };
                transactions[transaction.Id] = transaction;
                return transaction;
            }
        }

        Transaction Get(string id)
        {
            lock (this)
            {
                return transactions.GetValueOrDefault(id);
            }
        }

        /// <summary>
        /// The form was sent with a card number: "success" if approved (the card masked as
        /// 416973******5678), else "failed"; a transaction is submitted once.
        /// </summary>
        string Submit(Transaction transaction, string cardNumber)
        {
            lock (this)
            {
                var digits = new string(cardNumber.Where(char.IsDigit).ToArray());
                if (transaction.Status == "pending")
                {
                    transaction.Status = (transaction.Approved || approveAll) && digits.Length >= 12 ? "success" : "failed";
                    transaction.Card = transaction.Status == "failed" ? null : new(Guid.NewGuid(), digits.Substring(0, 6) + new string('*', digits.Length - 10) + digits.Substring(digits.Length - 4));
                }
                return transaction.Status;
            }
        }

        public static void Map(WebApplication app)
        {
            // Body (optional): {"email": "..."}; answer: transaction_id and html_iframe_form.
            app.MapPost(Transactions, async (HttpRequest http, CardProvider cards) =>
            {
                var body = http.ContentLength > 0 ? await JsonDocument.ParseAsync(http.Body) : null;
                var email = body != null && body.RootElement.TryGetProperty("email", out var value) ? value.GetString() : null;
                var transaction = cards.Create(email);
                var action = ServerApp.Self(http) + Transactions + "/" + transaction.Id + "/pay";
                var form = $"</head><body><form method=\"post\" action=\"{action}\"><p>{WebUtility.HtmlEncode(email)}</p>" +
                    "<input name=\"card_number\" value=\"4169 7388 1234 5678\"/><input name=\"expiry\" value=\"12/30\"/><input name=\"cvv\" value=\"123\"/>" +
                    "<button type=\"submit\">Pay</button></form>";
                return new { TransactionId = transaction.Id, HtmlIframeForm = form };
            });

            app.MapPost(Transactions + "/{id}/pay", async (string id, HttpRequest http, CardProvider cards) =>
            {
                var transaction = cards.Get(id);
                if (transaction == null)
                {
                    return Results.NotFound();
                }
                var form = await http.ReadFormAsync();
                return Results.Redirect(ServerApp.Self(http) + "/assetpayments/result/" + cards.Submit(transaction, form["card_number"].ToString()) + "?transaction_id=" + id);
            });

            app.MapGet("/assetpayments/result/{result}", (string result) => Results.Content($"<html><body><p>Payment {WebUtility.HtmlEncode(result)}</p></body></html>", "text/html"));

            app.MapGet(Transactions + "/{id}", (string id, CardProvider cards) =>
            {
                var transaction = cards.Get(id);
                return transaction == null ? Results.NotFound() : Results.Json(new { TransactionId = id, transaction.Status, transaction.Card });
            });
        }
    }
}
