using NationalInstruments.Core;
using System;
using System.Windows;

namespace NationalInstruments.InstrumentFramework.RF.Deembedding
{
    /// <summary>
    /// Deembedding File Selection View responsible for loading and switching deembedding tables from s2p file.
    /// </summary>
    public partial class DeembeddingFileSelectionView : BaseWindow
    {
        /// <summary>Constructor</summary>
        /// <param name="viewModel"><see cref="DeembeddingFileSelectionViewModel"/></param>
        public DeembeddingFileSelectionView(DeembeddingFileSelectionViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;

            // A weak handler keeps the view model from holding this window alive. The string must
            // match the view model's event name.
            WeakEventManager<DeembeddingFileSelectionViewModel, EventArgs>.AddHandler(viewModel, "RequestClose", (sender, args) => this.Close());
        }
    }
}
