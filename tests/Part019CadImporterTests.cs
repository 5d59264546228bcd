using System;
using System.Collections.Generic;
using System.IO;
using evdarex;
using SELVEVIK.FunctionalPatterns;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 019: CADImporter reads a CAD file on a worker thread and settles the caller's deferred on the
/// main thread (through the Dispatcher, which the player loop runs), reporting progress through
/// CADImportProgressObserver. The licence key comes from the server's config (LoginManager sets
/// CADImporter.ConverterLicense); the kernel's stand-in refuses it and reads no file, so an import
/// ends where the kernel would answer: the read fails and the deferred is rejected.
/// </summary>
public class Part019CadImporterTests
{
    private sealed class RecordingAppender : Base_LoggerAppender
    {
        public readonly List<string> Messages = new List<string>();

        public override void Append(string theMessage)
        {
            lock (Messages)
            {
                Messages.Add(theMessage);
            }
        }
    }

    private static string TempFile(string theExtension)
    {
        return Path.Combine(Path.GetTempPath(), "cad-" + Guid.NewGuid().ToString("N") + theExtension);
    }

    [Fact]
    public void AFileTheKernelCannotReadIsRejectedAfterTheRefusedLicenceIsLogged()
    {
        Player.Reset();
        string aSystemPath = Environment.GetEnvironmentVariable("PATH");
        string aFile = TempFile(".stp");
        File.WriteAllText(aFile, "ISO-10303-21;");
        List<string> anErrors = new List<string>();
        LogCallback aLogHandler = (theCondition, theStackTrace, theType) => anErrors.Add(theCondition);
        Application.logMessageReceived += aLogHandler;
        RecordingAppender aKernelLog = new RecordingAppender();
        Deferred<GameObject> aDeferred = new Deferred<GameObject>();
        Exception aFailure = null;
        aDeferred.Promise.Fail(theException => aFailure = theException);
        CADImporter.ConverterLicense = "key-from-the-server-config";
        try
        {
            using (new Base_LoggerAppender.Sentry(Base_Logger.Instance(), aKernelLog))
            {
                CADImporter.Import(aFile, aDeferred, true);
                Assert.True(Player.RunUntil(() => aFailure != null, 3000));
            }
        }
        finally
        {
            Application.logMessageReceived -= aLogHandler;
            Environment.SetEnvironmentVariable("PATH", aSystemPath);
            File.Delete(aFile);
        }

        Assert.IsType<FileLoadException>(aFailure);
        Assert.Equal(aFile, ((FileLoadException)aFailure).FileName);
        Assert.Contains("Failed to activate CAD Exchanger license", anErrors);
        Assert.Contains("The licence key was refused.", aKernelLog.Messages);
        Assert.Contains(aKernelLog.Messages, m => m.Contains("Cannot read '" + aFile + "'"));
    }

    [Fact]
    public void AMissingFileIsRejectedAtOnce()
    {
        Player.Reset();
        string aFile = TempFile(".stp");
        Deferred<GameObject> aDeferred = new Deferred<GameObject>();
        Exception aFailure = null;
        aDeferred.Promise.Fail(theException => aFailure = theException);

        CADImporter.Import(aFile, aDeferred);

        Assert.IsType<FileNotFoundException>(aFailure);
        Assert.Equal(aFile, ((FileNotFoundException)aFailure).FileName);
    }

    [Fact]
    public void TheKernelsProgressReachesTheDeferredOnTheMainThread()
    {
        Player.Reset();
        Deferred<GameObject> aDeferred = new Deferred<GameObject>();
        List<(string, float, bool)> aReports = new List<(string, float, bool)>();
        aDeferred.Promise.Progress((theMessage, thePercentage) => aReports.Add((theMessage, thePercentage, Player.IsMainThread)));
        CADImportProgressObserver anObserver = new CADImportProgressObserver(aDeferred) { Message = "Importing CAD file" };
        Base_ProgressStatus aStatus = new Base_ProgressStatus();
        aStatus.Register(anObserver);

        System.Threading.Thread aReader = new System.Threading.Thread(() =>
        {
            using (new Base_ProgressScope(aStatus, 40f))
            {
            }
        });
        aReader.Start();
        aReader.Join();
        Assert.Empty(aReports);
        Player.Step();

        Assert.Equal(new[] { ("Importing CAD file", 0.4f, true) }, aReports);
    }

    [Fact]
    public void ThePluginFoldersArePutInFrontOfThePathOnce()
    {
        string aSystemPath = Environment.GetEnvironmentVariable("PATH");
        string aPlugins = Application.dataPath + "/Plugins;" + Application.dataPath + "/Plugins/CAD Exchanger Dlls;" + Application.dataPath + "/Plugins/x86_64;";
        try
        {
            CadExchangerSystemEnvironmentUpdater.UpdateSystemEnvironment();
            CadExchangerSystemEnvironmentUpdater.UpdateSystemEnvironment();

            Assert.Equal(aPlugins + aSystemPath, Environment.GetEnvironmentVariable("PATH"));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PATH", aSystemPath);
        }
    }
}
