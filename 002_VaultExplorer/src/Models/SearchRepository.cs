/*
 * Sends prefix searches to the SearchService web service against one fixed index. Both methods
 * search only the text field and ask for the first 200 hits from offset 0. Query returns the
 * scored documents with the folder-GUID and text values and drops the total count. QueryEx also
 * asks for the id field, requests each field's value with offsets, and returns the service's whole
 * response object.
 */
using System.Data.SqlClient;
using VaultExplorer.SearchService;

namespace VaultExplorer.Models
{
    public class SearchRepository : ISearchRepository
    {
        private const string IndexName = "VaultV1Ex2_02";
        private const string FolderGUIDFieldName = "FolderGUIDC623975962814A5FAAD7FA1CD85DA0DB";
        private const string TextFieldName = "TextC623975962814A5FAAD7FA1CD85DA0DB";
        private const string IdFieldName = "IdC623975962814A5FAAD7FA1CD85DA0DB";

        public ScoredDocument[] Query(string SearchString)
        {
            var service = new SearchService.SearchService();
            QueryRequestClass qr = new QueryRequestClass();
            // With "pump" the query sent is "pump*", so any term starting with that text matches;
            // a null string gives just "*".
            qr.Query = string.Format("{0}*", SearchString);
            qr.FieldsToSearchIn = new string[] {TextFieldName};
            qr.FieldsToReturn = new ReturnField[]
                {
                    new ReturnField() {Name = FolderGUIDFieldName, ReturnPart = ReturnFieldPart.Value},
                    new ReturnField() {Name = TextFieldName, ReturnPart = ReturnFieldPart.Value}
                };
            qr.Offset = 0;
            qr.PageSize = 200;
            qr.CatOnly = false;
            // The service reports the total hit count through this out parameter, which is not
            // passed on to the caller.
            int totalResults = 0;
            return service.Query(IndexName, qr, out totalResults);
        }

        public QueryResponseClass QueryEx(string SearchString)
        {
            var service = new SearchService.SearchService();
            QueryRequestClass qr = new QueryRequestClass();
            // Builds the same query as Query above; only the returned fields and their parts
            // differ.
            qr.Query = string.Format("{0}*", SearchString);
            qr.FieldsToSearchIn = new string[] { TextFieldName };
            qr.FieldsToReturn = new ReturnField[]
                {
                    new ReturnField() {Name = FolderGUIDFieldName, ReturnPart = ReturnFieldPart.ValueAndOffsets},
                    new ReturnField() {Name = TextFieldName, ReturnPart = ReturnFieldPart.ValueAndOffsets},
                    new ReturnField() {Name = IdFieldName, ReturnPart = ReturnFieldPart.ValueAndOffsets}
                };
            qr.Offset = 0;
            qr.PageSize = 200;
            qr.CatOnly = false;
            return service.QueryEx(IndexName, qr);
        }
    }
}
