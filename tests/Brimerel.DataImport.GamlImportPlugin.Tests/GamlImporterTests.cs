/*
 * Loads the GAML import plug-in from its assembly and checks what ImportSources returns for a
 * logged-on user with or without the ImportNonChromeleonData privilege, and for file counts other
 * than one. Events raised through the static ImportHelper.ImportEvent are collected into a list so
 * each test can assert on them. The constructor and Dispose both log off, so every test starts
 * with no logged-on user and with only its own handler attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimerel.DataImport.GamlShared;
using Brimerel.DataImport.Utilities;
using Brimerel.DataImporter;
using Mivotor.Chromeleon.Common.UserManagement.Logon;
using Mivotor.Chromeleon.Data;
using Xunit;

public class GamlImporterTests : IDisposable
{
    readonly string gaml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "small.gaml");
    readonly List<ImportEventArgs> events = new List<ImportEventArgs>();
    readonly ImportPluginBase importer;

    public GamlImporterTests()
    {
        // The data importer finds the plug-in class in the plug-in assembly and creates it.
        var type = System.Reflection.Assembly.Load("Brimerel.DataImport.GamlImportPlugin").GetTypes()
            .Single(t => typeof(ImportPluginBase).IsAssignableFrom(t));
        // Passing true lets Activator use a non-public parameterless constructor, so the plug-in
        // class need not expose a public one.
        importer = (ImportPluginBase)Activator.CreateInstance(type, true);
        // ImportEvent is static, so this handler would receive events from every importer in the
        // process until it is removed in Dispose.
        ImportHelper.ImportEvent += OnImportEvent;
        LogonData.LogOff();
    }

    public void Dispose()
    {
        // Without this, handlers of finished test instances would stay attached and keep
        // collecting later tests' events.
        ImportHelper.ImportEvent -= OnImportEvent;
        LogonData.LogOff();
    }

    void OnImportEvent(object sender, ImportEventArgs e) => events.Add(e);

    [Fact]
    public void ImportsTheSequenceOfOneFileWithThePrivilege()
    {
        LogonData.LogOn("analyst", "ImportNonChromeleonData");
        var sequence = (IParentItem)importer.ImportSources(new[] { gaml }, null, out var requiresLock);

        Assert.False(requiresLock);
        Assert.Empty(events);
        Assert.Equal("Caffeine check", sequence.Name);
        Assert.Equal(new[] { "Standard 1", "Sample 1" }, sequence.Children.Select(c => c.Name));
        var first = (GamlExperiment)sequence.Children[0];
        Assert.Equal("2026-11-02T09:15:00", first.CollectionDate);
        var traces = first.Children.Cast<GamlTrace>().ToArray();
        Assert.Equal(new[] { "UV_VIS_1", "UV_VIS_2" }, traces.Select(t => t.Name));
        Assert.Equal(new[] { 0, 0.5, 1, 1.5 }, traces[0].X);
        // Y is compared through float casts, so it matches the float literals whatever the stored
        // precision.
        Assert.Equal(new[] { 0.1f, 12.5f, 3.25f, 0.5f }, traces[0].Y.Select(v => (float)v));
        Assert.Equal(new[] { 2.0, 4.0 }, traces[1].Y);
    }

    [Fact]
    public void WithoutThePrivilegeRaisesGeneralError()
    {
        LogonData.LogOn("guest");
        Assert.Null(importer.ImportSources(new[] { gaml }, null, out var requiresLock));
        Assert.False(requiresLock);
        var e = Assert.Single(events);
        Assert.Equal(ImportEventKind.GeneralError, e.Kind);
        Assert.Equal(Brimerel.DataImport.Utilities.Properties.Resources.NoPrivilege_NonCMBX, e.Message);
    }

    [Fact]
    public void ZeroOrTwoFilesGiveNothingAndNoEvent()
    {
        LogonData.LogOn("analyst", "ImportNonChromeleonData");
        Assert.Null(importer.ImportSources(new string[0], null, out _));
        // A single file is the only case that yields a sequence; zero or two give null and raise
        // no event.
        Assert.Null(importer.ImportSources(new[] { gaml, gaml }, null, out _));
        Assert.Empty(events);
    }
}
