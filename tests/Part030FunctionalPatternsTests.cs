using System;
using System.Collections.Generic;
using System.Linq;
using Cysharp.Threading.Tasks;
using SELVEVIK.FunctionalPatterns;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Part 030: the functional helpers the whole project leans on (Option and LookUp, Promise with its
/// Deferred, Try, Result, Validation).
/// </summary>
public class Part030FunctionalPatternsTests
{
    #region Jobs

    [Fact]
    public void Option_NullIsNone_AndChainsStopAtTheFirstMissingValue()
    {
        // As XRKnowledgeBaseItemsListViewer: a null current folder means the root.
        string folderOf(string folder) => Option.Select(Option.Some(folder), f => f.ToUpper()).Reduce(() => "root");
        Assert.Equal("root", folderOf(null));
        Assert.Equal("DOCS", folderOf("docs"));

        // As MediaLibraryController: a Select that yields null ends the chain, Do is skipped.
        var removed = new List<string>();
        Option.Some("id").Select(id => (string)null).Do(removed.Add);
        Assert.Empty(removed);

        // Bind, Where and the two Match forms.
        Option<int> parsed = Option.Some("42").Bind(s => int.TryParse(s, out int n) ? Option.Some(n) : Option.None);
        Assert.Equal("even 42", parsed.Where(n => n % 2 == 0).Match(n => $"even {n}", () => "none"));
        string seen = null;
        parsed.WhereNot(n => n > 10).Match(n => seen = "kept", () => seen = "dropped");
        Assert.Equal("dropped", seen);

        // As VirtualRoomProcedureSynchronizer: converting a null empties the slot, compared to None.
        Option<string> slot = (string)null;
        Assert.True(slot == Option<string>.None);
        Assert.False((Option<string>)"x" == Option<string>.None);
    }

    [Fact]
    public void PromiseUniTask_SettlesThroughTheDeferredInALaterFrame()
    {
        // Reset in the test, not in a constructor: there the player's context would become the one
        // xunit wraps, and xunit's own continuations would wait for frames that never run.
        Player.Reset();
        // As DigitalTwinExporter: the async function resolves, or catches and rejects.
        Promise saved = Promise.UniTask(async (Deferred deferred, string path) =>
        {
            await UniTask.Yield();
            deferred.Resolve();
        }, "twin.welsania");
        Promise broken = Promise.UniTask(async (Deferred deferred, string path) =>
        {
            try
            {
                await UniTask.Yield();
                throw new InvalidOperationException("disk full");
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }, "twin.welsania");
        bool savedDone = false;
        Exception brokenError = null;
        saved.Then(() => savedDone = true);
        broken.Fail(e => brokenError = e);

        Assert.False(savedDone);
        Assert.True(Player.RunUntil(() => savedDone && brokenError != null, 3000));
        Assert.Equal("disk full", brokenError.Message);
    }

    [Fact]
    public void PromiseUniTask_TypedResolvesWithTheValue_AndCancelStopsTheTask()
    {
        Player.Reset();
        Promise<string> loaded = Promise.UniTask(async (Deferred<string> deferred, int frames) =>
        {
            await UniTask.DelayFrame(frames);
            deferred.Resolve($"after {frames}");
        }, 3);
        string value = null;
        loaded.Then(v => value = v);
        Assert.True(Player.RunUntil(() => value != null, 3000));
        Assert.Equal("after 3", value);

        // As DigitalTwinLoadingController: a cancelled load fails with the promise marked cancelled.
        Promise<string> endless = Promise.UniTask(async (Deferred<string> deferred, int frames) =>
        {
            try
            {
                while (true)
                {
                    await UniTask.NextFrame(PlayerLoopTiming.Update, deferred.Promise.CancellationToken);
                }
            }
            catch (Exception e)
            {
                deferred.Reject(e);
            }
        }, 0);
        Exception failure = null;
        endless.Fail(e => failure = e);
        Player.RunFrames(2);
        endless.Cancel();

        Assert.True(Player.RunUntil(() => failure != null, 3000));
        Assert.IsAssignableFrom<OperationCanceledException>(failure);
        Assert.True(endless.WasCancelled);
    }

    [Fact]
    public void PromiseAll_WaitsForEveryPromise_AndAny_ForTheFirst()
    {
        var first = new Deferred<int>();
        var second = new Deferred<int>();
        var progress = new List<float>();
        bool allDone = false;
        Promise.All(first.Promise, second.Promise).Then(() => allDone = true).Progress((m, p) => progress.Add(p));
        bool anyDone = false;
        Promise.Any(first.Promise, second.Promise).Then(() => anyDone = true);

        first.BroadcastProgress("loading", 0.5f);
        first.Resolve(1);
        Assert.True(anyDone);
        Assert.False(allDone);
        second.Resolve(2);
        Assert.True(allDone);
        // Each promise adds its own change divided by the count: 0.25, then 0.5, then 1.
        Assert.Equal(new[] { 0.25f, 0.5f, 1f }, progress.Take(3));
    }

    [Fact]
    public void Try_CarriesAValueOrAnException_ThroughSelectBindAndMatch()
    {
        // As DigitalTwinDataBase.Load: a missing key becomes the failure given to ToTry.
        var maps = new Dictionary<string, string> { ["twin"] = "file-1" };
        Try<string> found = Option.Some(maps).Bind(m => m.LookUp("twin")).ToTry(() => new KeyNotFoundException("twin"));
        Try<string> missing = Option.Some(maps).Bind(m => m.LookUp("other")).ToTry(() => new KeyNotFoundException("other"));
        Assert.Equal("FILE-1", found.Select(s => s.ToUpper()).Match(s => s, e => e.GetType().Name));
        Assert.Equal("KeyNotFoundException", missing.Select(s => s.ToUpper()).Match(s => s, e => e.GetType().Name));

        // As DigitalTwinImporter.DownloadDigitalTwin: returning an exception or a path.
        Try<string> download(bool ok) => ok ? (Try<string>)"/tmp/twin" : new Exception("404");
        var results = new List<string>();
        foreach (bool ok in new[] { true, false })
        {
            Try<int> length = from path in download(ok)
                              from size in Try.Success(path.Length)
                              select size * 2;
            length.Match(n => results.Add($"ok {n}"), e => results.Add(e.Message));
        }
        Assert.Equal(new[] { "ok 18", "404" }, results);
    }

    [Fact]
    public void Result_PicksItsSide_EvenWhenBothSidesHaveOneType()
    {
        // As ImmersiveRoomSettingsPanelController.ValidateStringInput: Result<string, string>.
        Result<string, string> validate(string input)
        {
            if (input.Length > 5)
            {
                return Result.Failure("too long");
            }

            return Result.Success(input);
        }
        var seen = new List<string>();
        foreach (string input in new[] { "room", "conference" })
        {
            validate(input).Select(s => s.Length).Match(n => seen.Add($"length {n}"), error => seen.Add(error));
        }
        Assert.Equal(new[] { "length 4", "too long" }, seen);

        // As ISyncDataExt: the failure type fixed once.
        Result<int, Exception> parsed = ResultExt<Exception>.Success(3);
        int got = 0;
        parsed.Match(n => got = n, e => got = -1);
        Assert.Equal(3, got);
    }

    [Fact]
    public void Validation_ErrorBecomesInvalidWithItsMessage_ValueStaysValid()
    {
        // As DigitalTwinItemSettingsValidationService.ChangeItemName and its viewer.
        Validation<string> changeName(string name) =>
            string.IsNullOrEmpty(name) ? (Validation<string>)new Error { Message = "Digital twin must have a name" } : name;
        var shown = new List<string>();
        changeName("").Match(n => shown.Add(n), errors => shown.Add(errors.First().Message));
        changeName("Pump").Match(n => shown.Add(n), errors => shown.Add(errors.First().Message));
        Assert.Equal(new[] { "Digital twin must have a name", "Pump" }, shown);

        Validation<int> fromInvalid = new Invalid(new[] { new Error { Message = "a" }, new Error { Message = "b" } });
        Assert.Equal("Invalid: a, b", fromInvalid.Match(v => "Valid", errors => $"Invalid: {string.Join(", ", errors)}"));
        Assert.Equal("Invalid: c", Option<int>.None.ToValidation(() => new[] { new Error { Message = "c" } })
            .Match(v => "Valid", errors => $"Invalid: {string.Join(", ", errors)}"));
    }

    #endregion

    #region Rules and error paths

    [Fact]
    public void Promise_ThrowingThenGoesToFail()
    {
        var deferred = new Deferred<int>();
        Exception failure = null;
        deferred.Promise.Then(v => throw new FormatException("bad value")).Fail(e => failure = e);

        deferred.Resolve(1);

        Assert.IsType<FormatException>(failure);
    }

    [Fact]
    public void Promise_ThrowingFailCallbackIsRethrown_AfterFinallyRan()
    {
        var deferred = new Deferred();
        bool finallyRan = false;
        deferred.Promise.Fail(e => throw new ArgumentException("handler")).Finally(() => finallyRan = true);

        var thrown = Assert.Throws<ArgumentException>(() => deferred.Reject(new Exception("cause")));

        Assert.Equal("handler", thrown.Message);
        Assert.True(finallyRan);
    }

    [Fact]
    public void TypedPromise_RunsUntypedThen_AndCancelsItsTokenOnSuccess()
    {
        // As DigitalTwinLoadingController: Then(OnLoadingSuccess) on a Promise<GameObject>; and the
        // progress loop of DigitalTwinImporterLoadingUtils stops on the token.
        var deferred = new Deferred<string>();
        bool succeeded = false;
        deferred.Promise.Then(() => succeeded = true);

        deferred.Resolve("root");

        Assert.True(succeeded);
        Assert.True(deferred.Promise.CancellationToken.IsCancellationRequested);
    }

    [Fact]
    public void PromiseAll_FailsOnceOnTheFirstFailure_AndAny_OnlyWhenAllFailed()
    {
        var first = new Deferred<int>();
        var second = new Deferred<int>();
        var allFailures = new List<string>();
        var anyFailures = new List<string>();
        bool allDone = false;
        Promise.All(first.Promise, second.Promise).Then(() => allDone = true).Fail(e => allFailures.Add(e.Message));
        Promise.Any(first.Promise, second.Promise).Fail(e => anyFailures.Add(e.Message));

        first.Reject(new Exception("first"));
        Assert.Empty(anyFailures);
        second.Reject(new Exception("second"));

        Assert.Equal(new[] { "first" }, allFailures);
        Assert.Equal(new[] { "second" }, anyFailures);
        Assert.False(allDone);
        Assert.Throws<ArgumentException>(() => Promise.All(new Promise<int>[0]));
    }

    #endregion
}
