using Xunit;
public class SmokeTests { [Fact] public void Runs() { Assert.Equal("1.0.0.0", AppCmdServer.Version.AssemblyVersion); } }
