/*
 * Picks the list element wrapper for each raw list value. Object-valued elements get the shared
 * property converter and field importer.
 */
namespace AldaLio.Connectors.EpiServer.Fields.List
{
    using Connectors.Core.Fields;

    internal class ListElementFactory : IListElementFactory
    {
        private readonly IFieldConverter<ListElementProperty> listElementPropertyConverter;
        private readonly IFieldImporter fieldImporter;

        public ListElementFactory(IFieldConverter<ListElementProperty> listElementPropertyConverter, IFieldImporter fieldImporter)
        {
            this.listElementPropertyConverter = listElementPropertyConverter;
            this.fieldImporter = fieldImporter;
        }

        public IListElement Create(int index, object value)
        {
            // A type pattern never matches null, so null values, like any non-string object,
            // become a PocoElement.
            switch (value)
            {
                case string stringValue:
                    return new StringElement(index, stringValue);
                default:
                    return new PocoElement(index, value, this.listElementPropertyConverter, this.fieldImporter);
            }
        }
    }
}
