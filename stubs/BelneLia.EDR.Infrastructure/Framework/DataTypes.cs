// Stands in for the host's BelneLia.DataTypes document types.
namespace BelneLia.DataTypes
{
    public static class DocumentType
    {
        /// <summary>Material databases by their key in the host's "MatDatabase" list.</summary>
        public enum MaterialDatabase
        {
            Edrmatdb = 1
        }
    }
}
