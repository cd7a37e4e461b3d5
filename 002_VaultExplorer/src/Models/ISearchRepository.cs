/*
 * Runs a search string, giving scored documents or one full response object.
 */
using VaultExplorer.SearchService;

namespace VaultExplorer.Models
{
    public interface ISearchRepository
    {
        ScoredDocument[] Query(string SearchString);
        QueryResponseClass QueryEx(string SearchString);
    }
}
