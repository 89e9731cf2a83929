/*
 * Tests for the signature checker and the debug log that need no running server.
 */
using System;
using System.IO;
using IXVEVO.SSF.Common;
using IXVEVO.SSF.WebService.DynamicLoading.Concrete;
using Xunit;

namespace IXVEVO.SSF.WebService.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void SignCheckerAcceptsOnlyTheProjectKey()
        {
            var checker = new SignCheckerHp();
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // The library's own file carries the expected token. A third-party assembly fails the
            // token comparison, and the config file fails through the caught load exception.
            Assert.True(checker.IsValid(typeof(IController).Assembly.Location));
            Assert.False(checker.IsValid(Path.Combine(folder, "xunit.core.dll")));
            Assert.False(checker.IsValid(Path.Combine(folder, "SolutionsFrameworkService.exe.config")));
        }

        [Fact]
        public void DebugLogWritesOnlyWhenDebug()
        {
            // A unique log name keeps this test from reading lines left by an earlier run.
            string name = "IXVEVO.SSF.WebService.Tests." + Guid.NewGuid().ToString("N");
            string file = Path.Combine(Path.GetTempPath(), name + ".log");
            try
            {
                DebugLog.Init(name, true);
                DebugLog.LogDebugMessage("indented line", DebugLog.IndentType.Indent);
                DebugLog.Flush(true);
                Assert.Contains("    indented line", File.ReadAllText(file));

                DebugLog.IsDebug = false;
                DebugLog.LogDebugMessage("quiet line");
                DebugLog.Flush(true);
                Assert.DoesNotContain("quiet line", File.ReadAllText(file));
            }
            finally
            {
                // Points the shared static log back at a default name with debugging off before
                // the test file is deleted.
                DebugLog.Init("IXVEVO.SSF.WebService", false);
                File.Delete(file);
            }
        }
    }
}
