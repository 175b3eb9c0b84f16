// Stand-in for the in-app store (purchases, renewals, seats, trials): it records each order and answers
// unpaid, unless a test's own call (MarkPaid) has paid for the product. It never makes an unlock code.
using System.Collections.Generic;

namespace Stubs.Services
{
    public class StoreReceipt
    {
        public string Product { get; set; }

        public bool Paid { get; set; }
    }

    public static class StoreService
    {
        private static readonly HashSet<string> PaidProducts = new HashSet<string>();
        private static readonly List<(string Product, string Name)> ReceivedOrders = new List<(string, string)>();

        /// <summary>The orders received, oldest first.</summary>
        public static IReadOnlyList<(string Product, string Name)> Orders
        {
            get
            {
                lock (ReceivedOrders)
                {
                    return ReceivedOrders.ToArray();
                }
            }
        }

        public static StoreReceipt Order(string product, string name)
        {
            lock (ReceivedOrders)
            {
                ReceivedOrders.Add((product, name));
                return new StoreReceipt { Product = product, Paid = PaidProducts.Contains(product) };
            }
        }

        /// <summary>Test hook: the payment for the product went through.</summary>
        public static void MarkPaid(string product)
        {
            lock (ReceivedOrders)
            {
                PaidProducts.Add(product);
            }
        }
    }
}
