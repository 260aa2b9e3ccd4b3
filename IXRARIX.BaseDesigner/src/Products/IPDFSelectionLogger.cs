/*
 * Stores and recalls the last ProductWebDocument chosen, keyed by a catalog string.
 */
using IXRARIX.BaseDesigner.Products;


namespace IXRARIX.BaseDesigner.Products
{
    public interface IPDFSelectionLogger
    {
        ProductWebDocument GetLastSelection(string catalog);
        void SaveSelection(string catalog, ProductWebDocument doc);
    }
}
