/*
 * Checks that MakeEqualTo turns an existing list into a copy of a source, with the same items in
 * the same order, across duplicates, reordering and shrinking.
 */
using System.Collections.Generic;
using SymeBex.Helpers;
using Xunit;

namespace RayfinControl.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void ListMadeEqualToASourceHoldsItsItemsInItsOrder()
        {
            var list = new List<string> { "a", "b" };
            // Grows the list by one duplicate "a".
            list.MakeEqualTo(new[] { "a", "b", "a" });
            Assert.Equal(new[] { "a", "b", "a" }, list);

            // "c" moves from second place to last.
            list = new List<string> { "a", "c", "b", "a" };
            list.MakeEqualTo(new[] { "a", "b", "a", "c" });
            Assert.Equal(new[] { "a", "b", "a", "c" }, list);

            list = new List<string> { "a", "b", "a" };
            // Shrinks the list, dropping the trailing "a".
            list.MakeEqualTo(new[] { "a", "b" });
            Assert.Equal(new[] { "a", "b" }, list);
        }
    }
}
