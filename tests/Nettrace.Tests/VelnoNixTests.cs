/*
 * Tests two helpers. DataEncryption's string encryption must round-trip with the same password and
 * fail with another. IoClone must copy a DataContract object graph.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using WelroNex.WPF.Gui;
using Xunit;

namespace Nettrace.Tests
{
    public class VelnoNixTests
    {
        [Fact]
        public void DataEncryption_RoundTripsWithThePasswordAndFailsWithAnother()
        {
            string secret = DataEncryption.EncryptString("user@example.org;ABCD-1234", "pass word");

            Assert.NotEqual("user@example.org;ABCD-1234", secret);
            Assert.Equal("user@example.org;ABCD-1234", DataEncryption.DecryptString(secret, "pass word"));
            // ThrowsAny also accepts any subclass of CryptographicException.
            Assert.ThrowsAny<CryptographicException>(() => DataEncryption.DecryptString(secret, "other word"));
        }

        [DataContract]
        public class Node
        {
            [DataMember] public string Name;
            [DataMember] public List<Node> Children = new List<Node>();
        }

        [Fact]
        public void IoClone_CopiesContentIntoNewObjects()
        {
            var root = new Node { Name = "root" };
            root.Children.Add(new Node { Name = "child" });

            var copy = (Node)root.IoClone();

            // NotSame on the list and on the child, not only on the root, shows that the nested
            // objects are copied as well.
            Assert.NotSame(root, copy);
            Assert.NotSame(root.Children, copy.Children);
            Assert.NotSame(root.Children[0], copy.Children[0]);
            Assert.Equal("root", copy.Name);
            Assert.Equal("child", copy.Children[0].Name);
        }
    }
}
