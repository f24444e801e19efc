using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IXVEVO.Libraries.TextLog;

namespace IXVEVO.Libraries.SDMCatalog
{
	/// <summary>
	/// Holds the per-model detail of a split catalog (schema 1.0.0.7 and later). Each model has
	/// its own file, "{catalog directory}\{model Id}.xml", whose root ProductModel element holds
	/// the OS, Lang and SP elements that a legacy catalog nests under the model. A model is read
	/// into its own DataSet when it is added, and is then found by its index in the collection.
	/// </summary>
	public class ModelDetailsCollection
	{
		private LogClass		m_logClass;
		private List<string>	m_listModelIds		= new List<string>();
		private List<DataSet>	m_listModelDetails	= new List<DataSet>();

		public ModelDetailsCollection(LogClass logClass)
		{
			m_logClass = logClass;
		}

		/// <summary>
		/// Returns -1 when the model has not been added.
		/// </summary>
		public int GetIndexFromModelId(string strProductModelId)
		{
			return m_listModelIds.IndexOf(strProductModelId);
		}

		public bool AddModelId(string strCatalogDirectory, string strProductModelId)
		{
			string strRoutineName = "AddModelId()";
			bool bAdded = false;

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				string strFilename = string.Format(@"{0:s}\{1:s}.xml", strCatalogDirectory, strProductModelId);
				if (File.Exists(strFilename))
				{
					m_logClass.LogStatus(string.Format(@"Loading model detail file: [{0:s}]", strFilename));
					DataSet dsModel = new DataSet();
					dsModel.ReadXml(strFilename);

					m_listModelIds.Add(strProductModelId);
					m_listModelDetails.Add(dsModel);
					bAdded = true;
				}
				else
				{
					m_logClass.LogError(string.Format(@"Model detail file: [{0:s}] does not exist", strFilename));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
			m_logClass.LogRoutineOut(strRoutineName);

			return bAdded;
		}

		/// <summary>
		/// The model's OS rows sorted on Id, the OperatingSystem Id. Null when the model has not been
		/// added.
		/// </summary>
		public DataView GetOSDataViewForProductModelId(string strProductModelId)
		{
			DataView dv = null;
			int iIndex = GetIndexFromModelId(strProductModelId);

			if (iIndex >= 0)
			{
				dv = new DataView(m_listModelDetails[iIndex].Tables["OS"],
									"",
									"Id",
									DataViewRowState.CurrentRows);
			}

			return dv;
		}

		/// <summary>
		/// The Lang rows under one OS row (its OS_Id) of the model, sorted on Id, the Language Id.
		/// Null when the model has not been added.
		/// </summary>
		public DataView GetLangDataViewForProductModelId(string strProductModelId, string strOS_Id)
		{
			DataView dv = null;
			int iIndex = GetIndexFromModelId(strProductModelId);

			if (iIndex >= 0)
			{
				dv = new DataView(m_listModelDetails[iIndex].Tables["Lang"],
									string.Format(@"OS_Id = '{0:s}'", strOS_Id),
									"Id",
									DataViewRowState.CurrentRows);
			}

			return dv;
		}

		public DataRow[] GetOSRowsUnderProductModel(int iCollectionIndex)
		{
			return m_listModelDetails[iCollectionIndex].Tables["OS"].Select("", @"Id ASC");
		}

		public DataRow[] GetLangRowsUnderOS(int iCollectionIndex, string strOS_Id)
		{
			return m_listModelDetails[iCollectionIndex].Tables["Lang"].Select(string.Format(@"OS_Id = '{0:s}'", strOS_Id), @"Id ASC");
		}

		/// <summary>
		/// When bShowLatestQuaraTixs is set, superseded rows (S equals '1') are left out, as in the
		/// legacy catalog.
		/// </summary>
		public DataRow[] GetSPRowsUnderLang(int iCollectionIndex, string strLang_Id, bool bShowLatestQuaraTixs)
		{
			string strFilter = string.Format(@"Lang_Id = '{0:s}'{1:s}",
												strLang_Id,
												bShowLatestQuaraTixs ? " AND S <> '1'" : "");

			return m_listModelDetails[iCollectionIndex].Tables["SP"].Select(strFilter, @"Id ASC");
		}

		/// <summary>
		/// Returns "" when the model has not been added.
		/// </summary>
		public string GetShortNameFromModelId(int iProductModelId)
		{
			string strName = "";
			int iIndex = GetIndexFromModelId(iProductModelId.ToString());

			if (iIndex >= 0)
			{
				strName = m_listModelDetails[iIndex].Tables["ProductModel"].Rows[0]["ShortName"].ToString();
			}

			return strName;
		}
	}
}
