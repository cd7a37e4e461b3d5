/*
 * Keeps a list of ConfigViewModel objects in ASP.NET session state and reconciles it with a fresh
 * list from ConfigViewModel.Create on every read. The lookup and remove methods go through
 * GetConfigViewModels, so each of them changes the same list object that the session holds.
 * Unchanged entries are swapped for fresh copies, changed ones keep their edits, and entries that
 * are not new are dropped when the fresh list lacks their GUID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;


namespace Melnotro.DxpAppServer.TC2.UI.Classes
{
    public static class SessionManager
    {
        private static string ConfigViewModelsName = "Tc2ConfViewModels";


        public static void ClearConfigViewModels()
        {
            HttpContext.Current.Session[ConfigViewModelsName] = null;
        }


        public static List<ViewModel.ConfigViewModel> GetConfigViewModels()
        {
            List<ViewModel.ConfigViewModel> models = (List<ViewModel.ConfigViewModel>)HttpContext.Current.Session[ConfigViewModelsName];
            List<ViewModel.ConfigViewModel> all = ViewModel.ConfigViewModel.Create();

            if (models == null)
            {
                HttpContext.Current.Session[ConfigViewModelsName] = all;
                return all;
            }

            // Null entries are removed first because the GUID lookups below would throw on them.
            models.RemoveAll(m => m == null);

            foreach (var item in all.ToList())
            {
                // Example: the session holds A unchanged and B changed, and the fresh list has A,
                // B and C; A becomes the fresh copy, B stays as edited, and C is added.
                if (models.Exists(m => m.GUID == item.GUID && !m.IsChanged))
                {
                    models.RemoveAll(m => m.GUID == item.GUID);
                    models.Add(item);
                }
                else
                {
                    if (!models.Exists(m => m.GUID == item.GUID && m.IsChanged))
                        models.Add(item);
                }
            }

            // Entries marked IsNew survive even though the fresh list does not contain them yet.
            foreach (var item in models.Where(m => !m.IsNew).ToList())
            {
                if (!all.Exists(m => m.GUID == item.GUID))
                    models.RemoveAll(m => m.GUID == item.GUID);
            }
            return models;
        }

        public static ViewModel.ConfigViewModel GetConfigViewModelByGuid(string guid)
        {
            List<ViewModel.ConfigViewModel> models = GetConfigViewModels();
            ViewModel.ConfigViewModel model = models.FirstOrDefault(m => m.GUID == guid);
            if (model == null)
            {
                // A GUID that is missing from the list is loaded separately and appended to the
                // session list.
                model = ViewModel.ConfigViewModel.LoadByGUID(guid);
                models.Add(model);
            }
            return model;
        }

        public static void RemoveConfigViewModel(string guid)
        {
            List<ViewModel.ConfigViewModel> models = GetConfigViewModels();
            ViewModel.ConfigViewModel model = models.FirstOrDefault(m => m.GUID == guid);
            if (model != null)
            {
                // Only the first entry with this GUID is removed.
                models.Remove(model);
            }
        }
    }
}
