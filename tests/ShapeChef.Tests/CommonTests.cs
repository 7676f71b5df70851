using System;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using Lantevex.QuataTor.Common.Utilities;
using Lantevex.QuataTor.Common.Utilities.Caching;
using Lantevex.QuataTor.Common.Utilities.Collections;
using Lantevex.QuataTor.Common.Utilities.Collections.Ordered.ByName;
using Lantevex.QuataTor.Common.Utilities.Requests;
using Xunit;

namespace ShapeChef.Tests
{
    public class CommonTests
    {
        [Fact]
        public void NaturalSortOrdersNumbersByValue()
        {
            var names = new[] { "Shape 10", "Shape 2", "Shape 1", "Arrow" }.ToList();
            names.Sort(new NaturalSortComparer());
            Assert.Equal(new[] { "Arrow", "Shape 1", "Shape 2", "Shape 10" }, names);
        }

        [Fact]
        public void CollectionDifferFindsInsertsAndDeletes()
        {
            var result = CollectionDiffer.FindDifference(new[] { "a", "b", "c" }, new[] { "a", "c", "d" });
            Assert.Equal(new[] { ModificationType.None, ModificationType.Deleted, ModificationType.None, ModificationType.Inserted },
                result.Select(r => r.ModificationType).ToArray());
            Assert.Equal("b", result[1].BaselineItem);
            Assert.Equal("d", result[3].RevisionItem);
        }

        [Fact]
        public void CacheDropsOldestValueBeyondItsSize()
        {
            var cache = new Cache<string, int>(2);
            string removed = null;
            cache.ValueRemoved += (s, e) => removed = e.Key;
            cache.Add("a", 1);
            cache.Add("b", 2);
            cache["c"] = 3;
            Assert.Equal("a", removed);
            Assert.False(cache.ContainsKey("a"));
            Assert.True(cache.TryGetValue("c", out int c) && c == 3);
            Assert.Equal(2, cache.Count);
        }

        [Fact]
        public void SymmetricEncryptionRoundTripsAndRejectsWrongPassword()
        {
            byte[] salt = { 1, 2, 3, 4, 5, 6, 7, 8 };
            string secret = SymmetricEncryption.Encrypt<RijndaelManaged>("my password", "key", salt, 32, 16);
            Assert.NotEqual("my password", secret);
            Assert.Equal("my password", SymmetricEncryption.Decrypt<RijndaelManaged>(secret, "key", salt, 32, 16));
            Assert.ThrowsAny<CryptographicException>(() => SymmetricEncryption.Decrypt<RijndaelManaged>(secret, "other", salt, 32, 16));
        }

        [Fact]
        public void RequestReportsProgressAndCompletes()
        {
            var request = new Request<int>(() => 42);
            var progress = new System.Collections.Generic.List<double>();
            bool completed = false;
            request.Progress += (s, e) => progress.Add(e.Progress);
            request.Complete += (s, e) => completed = true;
            Assert.Equal(42, request.Execute());
            Assert.Equal(new[] { 0.0, 1.0 }, progress);
            Assert.True(completed);
        }

        [Fact]
        public void AbortedRequestDoesNotRunAndCallsAbortHandler()
        {
            bool ran = false, abortCalled = false;
            var request = new Request(() => ran = true, abort: () => abortCalled = true);
            request.Abort();
            Assert.True(request.IsAborted);
            Assert.True(abortCalled);
            Assert.Throws<RequestAbortedException>(() => request.Execute());
            Assert.False(ran);
        }

        [Fact]
        public void RequestWithProgressManagerRunsAndAbortsTheInnerRequest()
        {
            var inner = new Request<string>(() => "done");
            var wrapped = new RequestWithProgressManager<string>(inner);
            Assert.Equal("done", wrapped.Execute());

            var inner2 = new Request<string>(() => "never");
            new RequestWithProgressManager<string>(inner2).Abort();
            Assert.True(inner2.IsAborted);
        }
        private class Named : INamed
        {
            private string name;
            public string Name { get { return name; } set { name = value; NameChanged?.Invoke(this, EventArgs.Empty); } }
            public string SortKey { get; set; }
            public event EventHandler NameChanging;
            public event EventHandler NameChanged;
            public event EventHandler SortKeyChanging;
            public event EventHandler SortKeyChanged;
        }

        [Fact]
        public void OrderedByNameCollectionKeepsNaturalOrderWhenNamesChange()
        {
            var collection = new OrderedByNameCollection<Named>(new object());
            var b = new Named { Name = "Item 10" };
            collection.Add(b);
            collection.Add(new Named { Name = "Item 9" });
            collection.Add(new Named { Name = "Alpha" });
            Assert.Equal(new[] { "Alpha", "Item 9", "Item 10" }, collection.Select(n => n.Name).ToArray());
            bool reordered = false;
            collection.OrderChanged += (s, e) => reordered = true;
            b.Name = "Aardvark";
            Assert.True(reordered);
            Assert.Equal(0, collection.IndexOf(b));
        }
    }
}
