// Stands in for the app store's billing service: answers "not paid" unless a test says otherwise.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Billing
{
    public static class BillingStore
    {
        private static bool answerPaid;
        private static readonly List<string> bought = new List<string>();

        public static void Purchase(string productId, Action<string, bool> done)
        {
            if (answerPaid && !bought.Contains(productId))
                bought.Add(productId);
            Debug.Log("Store: purchase " + productId + (answerPaid ? " paid" : " not paid"));
            done(productId, answerPaid);
        }

        // answers the products bought while the store answered paid
        public static void Restore(Action<string[]> done)
        {
            Debug.Log("Store: restore " + bought.Count + " product(s)");
            done(bought.ToArray());
        }

        // for tests only; AnswerPaid(false) is the default and forgets what was bought
        public static void AnswerPaid(bool paid)
        {
            answerPaid = paid;
            if (!paid)
                bought.Clear();
        }
    }
}
