using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using WelroNex.AppCore;
using Xunit;

namespace Nettrace.Tests
{
    /// <summary>
    /// Mono keeps the current user's registry in a folder of its own: each run points it at a new
    /// temporary folder before the first registry access, so every run starts as a new account.
    /// </summary>
    public class RegistryTests
    {
        static RegistryTests()
        {
            string home = Path.Combine(Path.GetTempPath(), "nettrace-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler")
                .GetField("user_store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, home);
        }

        static object Stored(string name)
        {
            return Registry.CurrentUser.OpenSubKey(@"Software\io\" + IoAppSettings.NickVersion).GetValue(name);
        }

        [Fact]
        public void Load_StoresTheDefaultOnFirstUseAndReturnsWhatSaveWrote()
        {
            Assert.Equal("fresh", IoRegistry.Load("testValue", "fresh"));
            Assert.Equal("fresh", Stored("testValue"));

            Assert.True(IoRegistry.Save("testValue", "saved"));
            Assert.Equal("saved", IoRegistry.Load("testValue", "fresh"));
        }
    }
}
