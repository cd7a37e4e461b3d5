/*
 * Loads one revision by GUID into a flat model holding its item GUID and the name and display
 * color of its life cycle state.
 */
using Melnotro.DxpAppServer.Shell.Classes;
using Melnotro.Sdk.DxpAppServer;
using System.Linq;
using VaultExplorer.Models;

namespace VaultExplorer.ViewModel
{
	public class VaultRevisionsViewModel
	{
		public string GUID { get; set; }
		public string HRID { get; set; }
		public string Comment { get; set; }
		public string Description { get; set; }
		public string ContentTypeGUID { get; set; }
		public string ItemGuid { get; set; }
		public string StateHrid { get; set; }
		public string StateColor { get; set; }

		public static VaultRevisionsViewModel Create(IVaultRepository vaultRepository, string RevisionGUID)
		{
			var model = new VaultRevisionsViewModel();
			// A missing GUID or a GUID with no matching revision yields an empty model with null
			// fields rather than an exception.
			if (string.IsNullOrEmpty(RevisionGUID))
			{
				return model;
			}
			// Single quotes in the GUID are doubled before it is placed in the GUID filter string.
			VaultItemRevision revision = vaultRepository.ItemRevisions(string.Format("GUID='{0}'", RevisionGUID.Replace("'", "''")))
														.FirstOrDefault();

			if (revision == null)
				return model;
			model.GUID = revision.GUID;
			model.HRID = revision.HRID;
			model.Comment = revision.Comment;
			model.Description = revision.Description;
			model.ContentTypeGUID = revision.ContentTypeGUID;
			model.ItemGuid = revision.ItemGUID;
			VaultLifeCycleState stateOfRevision = vaultRepository.GetLifeCycleStateByGuid(revision.LifeCycleStateGUID);
			// The color comes from the state's TextColor; when the state is not found, StateHrid
			// and StateColor stay null.
			if (stateOfRevision != null)
			{
				model.StateHrid = stateOfRevision.HRID;
				model.StateColor = ShellUtils.GetRevisionStateTrueColor(stateOfRevision.TextColor);
			}
			return model;
		}

	}
}
