using System;
using System.IO;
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
    }
}
