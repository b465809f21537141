/*
 * Tests AppCommands against assemblies written on the fly. Each test builds a throwaway DLL with
 * MakeAssembly, which can embed a "Commands.resources" manifest resource, and passes its path to
 * GetResources. It then reads entries by name with GetResourceValue. GetResourceValue takes only a
 * name, so it depends on the resources loaded by the GetResources call before it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Resources;
using AppCmdServer;
using Xunit;

public class AppCommandsTests
{
    // Writes an assembly that holds the given .resources stream (or none), as a client would hand one in.
    static string MakeAssembly(Action<ResourceWriter> fill)
    {
        // Each call gets its own temporary folder and a unique assembly name, so repeated calls in
        // one process never clash on a file or on a dynamic assembly name.
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        string name = "Res" + Guid.NewGuid().ToString("N");
        // With AssemblyBuilderAccess.Save and a directory, the builder writes a real file at
        // ab.Save, which gives GetResources a path to load.
        var ab = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.Save, dir);
        var mb = ab.DefineDynamicModule(name, name + ".dll");
        // A null fill leaves the assembly without any manifest resource, which the failure test
        // relies on.
        if (fill != null)
        {
            var data = new MemoryStream();
            var writer = new ResourceWriter(data);
            fill(writer);
            // Generate writes the resource table into data, so data.ToArray only holds the
            // complete table after this call.
            writer.Generate();
            mb.DefineManifestResource("Commands.resources", new MemoryStream(data.ToArray()), ResourceAttributes.Public);
        }
        ab.Save(name + ".dll");
        // The full path of the saved DLL is what GetResources takes.
        return Path.Combine(dir, name + ".dll");
    }

    [Fact]
    public void ListsTheResourceNamesAndReturnsAStreamEntrysBytes()
    {
        string path = MakeAssembly(w => { w.AddResource("Icon", new MemoryStream(new byte[] { 1, 2, 3 })); w.AddResource("Title", "Fit"); });
        using (var commands = new AppCommands())
        {
            var names = commands.GetResources(path);
            var list = new System.Collections.Generic.List<string>();
            while (names.MoveNext()) list.Add((string)names.Current);
            // The enumeration order is not relied on, so the names are sorted before they are
            // compared.
            Assert.Equal(new[] { "Icon", "Title" }, list.OrderBy(n => n));
            Assert.Equal(new byte[] { 1, 2, 3 }, commands.GetResourceValue("Icon"));
            // A second read must return the same three bytes, so reading an entry once does not
            // use it up.
            Assert.Equal(new byte[] { 1, 2, 3 }, commands.GetResourceValue("Icon"));
        }
    }

    [Fact]
    public void FailsOnAnAssemblyWithoutResourcesAndOnAStringEntry()
    {
        using (var commands = new AppCommands())
        {
            // An assembly with no manifest resource makes GetResources throw
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => commands.GetResources(MakeAssembly(null)));
            commands.GetResources(MakeAssembly(w => w.AddResource("Title", "Fit")));
            // A string entry is not handed back as bytes; reading it throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => commands.GetResourceValue("Title"));
        }
    }
}
