/*
 * Chooses which of a fixed set of inputs the preview shows. It follows each input's started events
 * on the dispatcher.
 */
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using MPLATFORMLib;
using SymeBex.Interfaces;
using SymeBex.SubCLive.Interfaces;

namespace SymeBex.SubCLive.ViewModels
{
    /// <summary>
    /// The video preview: it shows the input that started last, through the video SDK's preview object.
    /// </summary>
    public class PreviewVM : ObservableObject
    {
        private readonly MPreviewClass preview;
        private IPreviewInput source;

        public PreviewVM(MPreviewClass preview, IPreviewInput[] inputs, IDispatcher dispatcher, int index)
        {
            this.preview = preview;
            Inputs = inputs;
            Index = index;
            foreach (IPreviewInput input in inputs)
            {
                input.IsStartedChanged += (s, started) => dispatcher.Invoke(() =>
                {
                    // The input that starts last is shown. When the shown input stops, the first
                    // input still started, in array order, is shown instead, or none. A null
                    // (starting) state changes nothing. Example: with A and B started and B shown,
                    // B stops and A is shown; then A stops and Source becomes null.
                    if (started == true)
                        Source = input;
                    else if (Source == input && started == false)
                        Source = Inputs.FirstOrDefault(i => i.IsStarted == true);
                });
            }
        }

        public int Index { get; }

        public IEnumerable<IPreviewInput> Inputs { get; }

        public IPreviewInput Source
        {
            get => source;
            // Set raises the Source property change only when the value differs.
            private set => Set(nameof(Source), ref source, value);
        }
    }
}
