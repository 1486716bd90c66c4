/*
 * Runs shell command lines through ExeCommandHelper.ExeCommand and checks the standard output it
 * returns. Each test calls TestPaths.PutStubsOnPath first.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Melvevan.WS.Renderer;
using Xunit;

namespace Melvevan.WS.Renderer.Tests
{
    public class ExeCommandHelperTests
    {
        [Fact]
        public void ExeCommand_RunsTheTextInTheShellAndReturnsItsOutput()
        {
            TestPaths.PutStubsOnPath();
            string output = ExeCommandHelper.ExeCommand("echo hello");
            Assert.Equal("hello\n", output);
        }

        [Fact]
        public void ExeCommand_ReturnsWhenTheCommandWritesMuchToStandardError()
        {
            TestPaths.PutStubsOnPath();
            // 300000 bytes go to standard error, well past a typical pipe buffer. The call must
            // still return within 20 seconds, with only "done" on standard output.
            var run = Task.Run(() => ExeCommandHelper.ExeCommand("head -c 300000 /dev/zero >&2; echo done"));
            Assert.True(run.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal("done\n", run.Result);
        }
    }
}
