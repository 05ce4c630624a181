using System;
using System.Collections.Specialized;
using System.Threading.Tasks;
using SoldeNia.Core.Models;
using SoldeNia.Standard.Extensions;
using SoldeNia.Standard.Helpers;
using SymeBex.Attributes;
using SymeBex.Communicators.Commands;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Extras;
using SymeBex.Helpers;
using SymeBex.Interfaces;
using Xunit;

namespace RayfinControl.Tests
{
    public class ImagingTests
    {
        private sealed class Dispatcher : IDispatcher
        {
            public void Invoke(Action action) => action();

            public Task BeginInvoke(Action action) => Task.Run(action);

            public void ExecuteOnUIThread(Action action) => action();

            public Task ExecuteOnUIThreadAsync(Func<Task> action) => action();
        }

        public sealed class Recording
        {
            [Converter(typeof(StringToTimeSpan))]
            public TimeSpan RecordingDuration { get; set; }

            [Converter(typeof(StringToVideoFormat))]
            public VideoFormat Preset { get; set; }

            [Converter(typeof(FractionToNanoSeconds))]
            public Fraction ShutterSpeed { get; set; }
        }

        [Fact]
        public void CameraRepliesSetConvertedProperties()
        {
            var recording = new Recording();
            var setter = new PropertySetter(null, new Dispatcher()) { UseBoundary = true, MatchBeginning = true };
            setter.ReactiveObjects.Add(recording);

            setter.Set("RecordingDuration 00:01:30");
            setter.Set("Preset uhd");
            setter.Set("ShutterSpeed 4000000");

            Assert.Equal(TimeSpan.FromSeconds(90), recording.RecordingDuration);
            Assert.Equal(VideoFormat.UHD, recording.Preset);
            Assert.Equal(new Fraction(1, 250), recording.ShutterSpeed);
            Assert.Equal("1/250", recording.ShutterSpeed.ToString());
        }

        [Fact]
        public void ConvertersRejectWhatTheyCannotRead()
        {
            Assert.True(new StringToTimeSpan().TryConvert("12.5", out object seconds));
            Assert.Equal(TimeSpan.FromSeconds(12.5), seconds);
            Assert.False(new StringToTimeSpan().TryConvert("soon", out _));
            Assert.False(new StringToVideoFormat().TryConvert("8K", out _));
            Assert.False(new StringToVideoFormat().TryConvert("7", out _));
            Assert.True(new StringToVideoFormat().TryConvert((object)VideoFormat.SD, out object format));
            Assert.Equal(VideoFormat.SD, format);
            Assert.False(new FractionToNanoSeconds().TryConvert("0", out _));
            Assert.True(new FractionToNanoSeconds().TryConvert("2000000000", out object slow));
            Assert.Equal(new Fraction(1, 1), slow);
        }

        [Fact]
        public void VersionsCompareByNumberAndNotWhenMissing()
        {
            Assert.True(SoldeNiaVersion.TryParse("4.10", out SoldeNiaVersion? newer));
            Assert.True(SoldeNiaVersion.TryParse("v4.9.7", out SoldeNiaVersion? older));
            Assert.True(newer > older);
            Assert.False(older > newer);
            Assert.True(SoldeNiaVersion.TryParse("4.10.0", out SoldeNiaVersion? same));
            Assert.False(same > newer || same < newer);
            Assert.False(SoldeNiaVersion.TryParse("R7", out SoldeNiaVersion? none));
            Assert.Null(none);
            Assert.False(none > older);
            Assert.False(older > none);
        }

        [Fact]
        public void PathsLoseIllegalCharacters()
        {
            Assert.Equal(@"C:\Stills\Dive 1", Paths.RemoveIllegalPathCharacters("C:\\Sti<ll>s\\Dive\t 1?"));
            Assert.Equal("Dive 1", Paths.RemoveIllegalFileOrFolderCharacters("Di:ve/ 1\\*"));
        }

        [Fact]
        public void StringsAndListsHelpers()
        {
            Assert.Equal(@"a.jpg\bTN.png", @"a.jpg\b.jpg".ReplaceInRange(".jpg", "TN.png", -4, 0));
            Assert.Equal("x.jpg", "x.jpg".ReplaceInRange(".jpg", "TN.png", -8, -5));
            Assert.Equal(250, new[] { 60, 125, 250, 500 }.Nearest(300));
            Assert.Equal("SetVideoName Dive 1", Qprop.SetSet(SetQprop.Vident, "Dive 1"));
        }

        [Fact]
        public void DictionaryTellsItsViews()
        {
            var state = new ObservableDictionary<string, string>();
            int changes = 0;
            state.CollectionChanged += (s, e) => { Assert.Equal(NotifyCollectionChangedAction.Reset, e.Action); changes++; };

            state["ISO"] = "100";
            state["ISO"] = "200";
            Assert.False(state.Remove("Zoom"));
            Assert.True(state.Remove("ISO"));

            Assert.Equal(3, changes);
            Assert.Empty(state);
        }
    }
}
