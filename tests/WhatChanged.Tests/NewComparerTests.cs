/*
 * Checks that sorting Drink entries in an ArrayList with NewComparer puts higher change counts
 * first and orders equal counts by name.
 */
using System.Collections;
using Xunit;

namespace WhatChanged.Tests
{
    public class NewComparerTests
    {
        [Fact]
        public void MostChangedComeFirstAndEqualCountsGoByName()
        {
            // "b.txt" precedes "a.txt" here, so only the comparer can put the two entries with a
            // count of 2 in name order.
            var list = new ArrayList
            {
                new Drink("b.txt", 2),
                new Drink("Users", 1),
                new Drink("a", 5),
                new Drink("a.txt", 2),
            };

            list.Sort(new NewComparer());

            var names = new string[list.Count];
            for (int i = 0; i < list.Count; i++)
                names[i] = ((Drink)list[i]).Name;
            // Counts 5, 2, 2, 1 give this order.
            Assert.Equal(new[] { "a", "a.txt", "b.txt", "Users" }, names);
        }
    }
}
