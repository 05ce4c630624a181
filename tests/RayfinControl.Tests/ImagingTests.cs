/*
 * Tests the converters that turn camera reply text into typed values, both through PropertySetter
 * and called directly, and checks how SoldeNiaVersion values are ordered.
 */
using System;
using SoldeNia.Core.Models;
using SymeBex.Attributes;
using SymeBex.Communicators.Commands;
using SymeBex.Converters;
using SymeBex.Enums;
using SymeBex.Helpers;
using Xunit;

namespace RayfinControl.Tests
{
    public class ImagingTests
    {
        /// <summary>
        /// Each property names its converter through an attribute, and PropertySetter converts the
        /// text after the property name with it.
        /// </summary>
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
            // There is no communicator, so reply lines are fed in directly through Set.
            var setter = new PropertySetter(null, new Dispatcher()) { UseBoundary = true, MatchBeginning = true };
            setter.ReactiveObjects.Add(recording);

            setter.Set("RecordingDuration 00:01:30");
            setter.Set("Preset uhd");
            // 4,000,000 ns is 4 ms, which is 1/250 s.
            setter.Set("ShutterSpeed 4000000");

            Assert.Equal(TimeSpan.FromSeconds(90), recording.RecordingDuration);
            Assert.Equal(VideoFormat.UHD, recording.Preset);
            Assert.Equal(new Fraction(1, 250), recording.ShutterSpeed);
            Assert.Equal("1/250", recording.ShutterSpeed.ToString());
        }

        [Fact]
        public void ConvertersRejectWhatTheyCannotRead()
        {
            // A bare number is read as seconds.
            Assert.True(new StringToTimeSpan().TryConvert("12.5", out object seconds));
            Assert.Equal(TimeSpan.FromSeconds(12.5), seconds);
            Assert.False(new StringToTimeSpan().TryConvert("soon", out _));
            Assert.False(new StringToVideoFormat().TryConvert("8K", out _));
            Assert.False(new StringToVideoFormat().TryConvert("7", out _));
            // A value that is already a VideoFormat is accepted and passed through unchanged.
            Assert.True(new StringToVideoFormat().TryConvert((object)VideoFormat.SD, out object format));
            Assert.Equal(VideoFormat.SD, format);
            // Zero nanoseconds is refused.
            Assert.False(new FractionToNanoSeconds().TryConvert("0", out _));
            Assert.True(new FractionToNanoSeconds().TryConvert("2000000000", out object slow));
            Assert.Equal(new Fraction(1, 1), slow);
        }

        [Fact]
        public void VersionsCompareByNumberAndNotWhenMissing()
        {
            // Parts compare as numbers, so 10 > 9 and "4.10" is newer even though it sorts before
            // "4.9.7" as text. A leading "v" is accepted.
            Assert.True(SoldeNiaVersion.TryParse("4.10", out SoldeNiaVersion? newer));
            Assert.True(SoldeNiaVersion.TryParse("v4.9.7", out SoldeNiaVersion? older));
            Assert.True(newer > older);
            Assert.False(older > newer);
            // The missing third part counts as equal, so 4.10.0 is neither greater nor less than
            // 4.10.
            Assert.True(SoldeNiaVersion.TryParse("4.10.0", out SoldeNiaVersion? same));
            Assert.False(same > newer || same < newer);
            // A failed parse leaves null, and comparing null with a version is false in both
            // directions.
            Assert.False(SoldeNiaVersion.TryParse("R7", out SoldeNiaVersion? none));
            Assert.Null(none);
            Assert.False(none > older);
            Assert.False(older > none);
        }
    }
}
