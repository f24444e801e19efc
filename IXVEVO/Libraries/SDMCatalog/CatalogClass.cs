/*
 * Loads a product catalog XML file into a DataSet and answers lookup queries against its tables.
 * The constructor only builds file paths under the given data directory. GetCatalogVersions reads
 * the version attributes as raw text. OverrideCatalogFilename or AdjustForSplitCatalog may then
 * pick a different file, and ReadCatalogFromFile loads it and sets the split and SSM flags from
 * its schema version. In a split catalog the per-model OS, language and package rows live in a
 * ModelDetailsCollection that LoadModelDetailDatabase fills model by model. Most methods catch and
 * log exceptions and return "", null, false or -1 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using IXVEVO.Libraries.TextLog;

namespace IXVEVO.Libraries.SDMCatalog
{
	/// <summary>
	/// State shared between calls is the loaded DataSet, the split-catalog flag that routes the
	/// lookups, and the model details collection. A change to the file name does nothing until
	/// ReadCatalogFromFile runs again.
	/// </summary>
	public class CatalogClass
	{
		private const string constCatalogFilename			= @"ProductCatalog.xml";
		private const string constSampleCatalogFilename		= @"SampleProductCatalog.xml";
		private const string constTempCatalogFilename		= @"ProductCatalog.tmp";
		/// <summary>
		/// Serves two roles: the subdirectory that holds ModelCatalog.xml, and the name of the
		/// DataSet table whose first row carries CatalogVersion, SchemaVersion and DateReleased.
		/// </summary>
		private const string constCatalogDirectory			= @"ProductCatalog";
		private const string constModelCatalogFilename		= @"ModelCatalog.xml";
		/// <summary>
		/// Schema version from which the catalog carries an SSMCompliant column.
		/// ReadCatalogFromFile compares against it with IsNewerOrEqualVersion.
		/// </summary>
		private const string constSchemaVersion_AddedSsmCompliantField	= @"1.0.0.4";
		/// <summary>
		/// Schema version from which the catalog is split. AdjustForSplitCatalog and
		/// ReadCatalogFromFile both compare against it.
		/// </summary>
		private const string constSchemaVersion_IsSplitCatalog			= @"1.0.0.7";
		/// <summary>
		/// Prefix swapped out of every URL the QuaraTix getters return when either Replace flag is
		/// set.
		/// </summary>
		private const string constFtpString					= "ftp://";
		private const string constHttpString					= "http://";
		private const string constHttpsString				= "https://";

		/// <summary>
		/// Passed to ModelDetailsCollection.AddModelId as the folder of the model files.
		/// AdjustForSplitCatalog changes it to the folder of the model catalog file.
		/// </summary>
		private string			m_strAppDirectory				= "";
		string					m_strCatalogVersion			= "";
		string					m_strSchemaVersion			= "";
		/// <summary>
		/// The file both GetCatalogVersions and ReadCatalogFromFile read. It starts as
		/// ProductCatalog.xml in the data directory.
		/// </summary>
		string					m_strCatalogFilename			= "";
		string					m_strOriginalCatalogFilename	= "";
		string					m_strSampleCatalogFilename	= "";
		string					m_strLatestCatalogFilename	= "";
		string					m_strModelCatalogDirectory	= "";
		string					m_strModelCatalogFilename	= "";
		/// <summary>
		/// Null until the first successful ReadCatalogFromFile. Lookups that run earlier throw
		/// inside their try blocks and return their defaults.
		/// </summary>
		private DataSet			m_dsProducts;
		private LogClass		m_logClass;
		/// <summary>
		/// Guards the version properties and HasModelDpbCompliantField from reading tables that
		/// aren't loaded yet.
		/// </summary>
		private bool			m_bCatalogLoaded;
		/// <summary>
		/// Cache of per-model detail data for split catalogs, keyed by model Id.
		/// Reload_ProductCatalogXML replaces it with an empty one.
		/// </summary>
		private ModelDetailsCollection	m_mdcModelDetailsCollection;
		private string			m_strTempCatalogFilename;
		/// <summary>
		/// Set only by ReadCatalogFromFile. It decides whether lookups use the legacy OS, Lang and
		/// SP tables or the model details collection.
		/// </summary>
		private bool			m_bIsSplitCatalog;
		private bool			m_bHasSsmCompliantField;
		private bool			m_bReplaceFtpWithHttp;
		private bool			m_bReplaceFtpWithHttps;
		private bool			m_bDebugSimulateDpbCompliance;

		/// <summary>
		/// Before a load this returns the cached value, which is "" or what GetCatalogVersions
		/// found.
		/// </summary>
		public string CatalogVersion
		{
			get
			{
				// Once loaded, the DataSet value wins. Both branches below assign it, so the cache
				// always ends equal to the trimmed attribute from the first row.
				if (m_bCatalogLoaded)
				{
					string strCatalogReportedVersion = m_dsProducts.Tables[CatalogClass.constCatalogDirectory].Rows[0]["CatalogVersion"].ToString().Trim();

					if (string.IsNullOrEmpty(m_strCatalogVersion) || (m_strCatalogVersion == "0.0.0.0"))
					{
						m_strCatalogVersion = strCatalogReportedVersion;
					}
					else if (m_strCatalogVersion != strCatalogReportedVersion)
					{
						m_strCatalogVersion = strCatalogReportedVersion;
					}

					return m_strCatalogVersion;
				}

				return m_strCatalogVersion;
			}
		}

		/// <summary>
		/// Follows the same rules as CatalogVersion. ReadCatalogFromFile reads this property right
		/// after setting m_bCatalogLoaded, so its flags come from the file just loaded.
		/// </summary>
		public string SchemaVersion
		{
			get
			{
				if (m_bCatalogLoaded)
				{
					// Row 0 of the ProductCatalog table is read. This getter has no try/catch of
					// its own.
					string strSchemaReportedVersion = m_dsProducts.Tables[CatalogClass.constCatalogDirectory].Rows[0]["SchemaVersion"].ToString().Trim();

					if (string.IsNullOrEmpty(m_strSchemaVersion) || (m_strSchemaVersion == "0.0.0.0"))
					{
						m_strSchemaVersion = strSchemaReportedVersion;
					}
					else if (m_strSchemaVersion != strSchemaReportedVersion)
					{
						m_strSchemaVersion = strSchemaReportedVersion;
					}

					return m_strSchemaVersion;
				}

				return m_strSchemaVersion;
			}
		}

		/// <summary>
		/// No loaded check here. It reads row 0 directly and converts the value with
		/// Convert.ToDateTime, so it needs a loaded catalog.
		/// </summary>
		public DateTime DateReleased
		{
			get
			{
				return Convert.ToDateTime(m_dsProducts.Tables[CatalogClass.constCatalogDirectory].Rows[0]["DateReleased"]);
			}
		}
		
		public string CatalogFilename
		{
			get
			{
				return m_strCatalogFilename;
			}
		}

		/// <summary>
		/// The catalog filename given by the constructor. OverrideCatalogFilename and
		/// AdjustForSplitCatalog change CatalogFilename, never this one.
		/// </summary>
		public string OriginalCatalogFilename
		{
			get
			{
				return m_strOriginalCatalogFilename;
			}
		}

		public string SampleCatalogFilename
		{
			get
			{
				return m_strSampleCatalogFilename;
			}
		}

		public string LatestCatalogFilename
		{
			get
			{
				return m_strLatestCatalogFilename;
			}
		}

		public string TempCatalogFilename
		{
			get
			{
				return m_strTempCatalogFilename;
			}
		}

		public string ModelCatalogDirectory
		{
			get
			{
				return m_strModelCatalogDirectory;
			}
		}

		public string ModelCatalogFilename
		{
			get
			{
				return m_strModelCatalogFilename;
			}
		}

		/// <summary>
		/// m_bIsSplitCatalog defaults to false, so this reports true before any catalog has been
		/// loaded.
		/// </summary>
		public bool IsLegacyCatalog
		{
			get
			{
				return !m_bIsSplitCatalog;
			}
		}

		public bool HasSsmCompliantField
		{
			get
			{
				return m_bHasSsmCompliantField;
			}
		}

		public bool ReplaceFtpWithHttp
		{
			get
			{
				return m_bReplaceFtpWithHttp;
			}
			set
			{
				m_bReplaceFtpWithHttp = value;
			}
		}

		/// <summary>
		/// Applied after the HTTP replacement, so it only takes effect when ReplaceFtpWithHttp is
		/// false.
		/// </summary>
		public bool ReplaceFtpWithHttps
		{
			get
			{
				return m_bReplaceFtpWithHttps;
			}
			set
			{
				m_bReplaceFtpWithHttps = value;
			}
		}

		/// <summary>
		/// True when the loaded ProductModel table has a DPBCompliant column, or when DPB
		/// compliance is simulated.
		/// </summary>
		public bool HasModelDpbCompliantField
		{
			get
			{
				return m_bDebugSimulateDpbCompliance
						|| (m_bCatalogLoaded && m_dsProducts.Tables["ProductModel"].Columns.Contains("DPBCompliant"));
			}
		}

		/// <summary>
		/// When true, HasModelDpbCompliantField reports true whatever the catalog holds.
		/// </summary>
		public bool DebugSimulateDpbCompliance
		{
			get
			{
				return m_bDebugSimulateDpbCompliance;
			}
			set
			{
				m_bDebugSimulateDpbCompliance = value;
			}
		}


		/// <summary>
		/// Loads nothing. Each path is the directory joined with a backslash and a fixed name, so
		/// "D:\App" gives "D:\App\ProductCatalog.xml" and "D:\App\ProductCatalog\ModelCatalog.xml".
		/// </summary>
		public CatalogClass(string strAppDataDirectory, LogClass logClass)
		{
			m_strAppDirectory = strAppDataDirectory;
			m_logClass = logClass;
			m_mdcModelDetailsCollection = new ModelDetailsCollection(logClass);
			m_strCatalogFilename = string.Format(@"{0:s}\{1:s}",
													strAppDataDirectory,
													CatalogClass.constCatalogFilename);
			// Kept apart so OriginalCatalogFilename still reports this path after the current file
			// name is redirected.
			m_strOriginalCatalogFilename = m_strCatalogFilename;
			m_strSampleCatalogFilename = string.Format(@"{0:s}\{1:s}",
														strAppDataDirectory,
														CatalogClass.constSampleCatalogFilename);

			m_strTempCatalogFilename = string.Format(@"{0:s}\{1:s}",
														strAppDataDirectory,
														CatalogClass.constTempCatalogFilename);
			// The model catalog sits one level below the data directory, in a folder named after
			// constCatalogDirectory.
			m_strModelCatalogDirectory = string.Format(@"{0:s}\{1:s}",
														strAppDataDirectory,
														CatalogClass.constCatalogDirectory);
			m_strModelCatalogFilename = string.Format(@"{0:s}\{1:s}",
														m_strModelCatalogDirectory,
														CatalogClass.constModelCatalogFilename);
		}

		/// <summary>
		/// Reads the versions without building a DataSet. It scans lines until one contains
		/// "&lt;ProductCatalog CatalogVersion=", then cuts each attribute value from between its
		/// quotes. Returns true only when that line was found and all three attributes were parsed.
		/// </summary>
		public bool GetCatalogVersions()
		{
			string strRoutineName = "GetCatalogVersions()";
			StreamReader sr = null;
			bool bFoundVersion = false;

			m_logClass.LogRoutineIn(strRoutineName);

			string strVer = "";
			string strSchVer = "";
			string strToolVer = "";

			try
			{
				if (File.Exists(m_strCatalogFilename))
				{
					sr = new StreamReader(m_strCatalogFilename);

					string strInput;
					// The line is read before bFoundVersion is tested, so the loop stops on the
					// first line after the match without using it.
					while (((strInput = sr.ReadLine()) != null) && !bFoundVersion)
					{
						if (strInput.IndexOf("<ProductCatalog CatalogVersion=") >= 0)
						{
							strVer = strInput.Substring(strInput.IndexOf(@"CatalogVersion="""));
							strVer = strVer.Substring(strVer.IndexOf(@"""") + 1);
							strVer = strVer.Substring(0, strVer.IndexOf('"'));
							m_strCatalogVersion = strVer;

							strSchVer = strInput.Substring(strInput.IndexOf(@"SchemaVersion="""));
							strSchVer = strSchVer.Substring(strSchVer.IndexOf(@"""") + 1);
							strSchVer = strSchVer.Substring(0, strSchVer.IndexOf('"'));
							m_strSchemaVersion = strSchVer;

							// ToolVersion is parsed only so that bFoundVersion is set after it. A
							// line without it ends in the catch with the method returning false.
							strToolVer = strInput.Substring(strInput.IndexOf(@"ToolVersion="""));
							strToolVer = strToolVer.Substring(strToolVer.IndexOf(@"""") + 1);
							strToolVer = strToolVer.Substring(0, strToolVer.IndexOf('"'));

							bFoundVersion = true;
						}
					}
				}
				else
				{
					m_logClass.LogError(string.Format(@"Product Catalog: [{0:s}] does not exist", m_strCatalogFilename));
					m_logClass.LogStatus(string.Format(@"Product Catalog will be downloaded"));
				}

				if (strVer == "")
				{
					m_strCatalogVersion = "0.0.0.0";
					m_logClass.LogError(string.Format(@"No catalog version found, setting to {0:s}", m_strCatalogVersion));
				}
				if (strSchVer == "")
				{
					m_strSchemaVersion = "0.0.0.0";
					m_logClass.LogError(string.Format(@"No schema version found, setting to {0:s}", m_strSchemaVersion));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			// Closed after the catch, so the reader is released whether parsing succeeded or
			// threw.
			if (sr != null)
			{
				sr.Close();
			}
			m_logClass.LogRoutineOut(strRoutineName);

			return bFoundVersion;
		}

		/// <summary>
		/// Returns false and leaves the DataSet as it was when the file doesn't exist. Otherwise it
		/// rebuilds the tables from the file's schema, loads the rows with load mode on, and sets
		/// the split and SSM flags from the loaded schema version.
		/// </summary>
		public bool ReadCatalogFromFile()
		{
			string strRoutineName = "ReadCatalogFromFile()";
			bool bCatalogLoaded = false;

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (File.Exists(m_strCatalogFilename))
				{
					// On the first load a DataSet is created. On a reload the existing one is
					// emptied of tables first, so the schema read below builds every table fresh.
					if (m_dsProducts == null)
					{
						m_dsProducts = new DataSet();
					}
					else
					{
						// Cleared before teardown so the version properties stop reading the
						// tables while they are being removed.
						m_bCatalogLoaded = false;
						ClearProductDataSet();
					}
					m_dsProducts.Clear();

					m_logClass.LogStatus(string.Format(@"Loading catalog file schema: [{0:s}]", m_strCatalogFilename));
					// Reads the schema from the catalog file itself, which creates the tables and
					// columns before any data is read.
					m_dsProducts.ReadXmlSchema(m_strCatalogFilename);

					m_logClass.LogStatus(string.Format(@"Loading catalog file: [{0:s}]", m_strCatalogFilename));
					// Start loading the data
					foreach(DataTable dt in m_dsProducts.Tables)
					{
						// BeginLoadData turns off notifications, index upkeep and constraint
						// checks during ReadXml. EndLoadData turns them back on and checks the
						// constraints, and a violation throws into the catch below.
						dt.BeginLoadData();
					}
					// Load the data
					m_dsProducts.ReadXml(m_strCatalogFilename);
					// End loading the data
					foreach (DataTable dt in m_dsProducts.Tables)
					{
						dt.EndLoadData();
					}

					// Must come before the two flag lines, because the SchemaVersion getter reads
					// the DataSet only when this is true.
					m_bCatalogLoaded = true;
					m_bHasSsmCompliantField = IsNewerOrEqualVersion(SchemaVersion, constSchemaVersion_AddedSsmCompliantField);
					m_bIsSplitCatalog = IsNewerOrEqualVersion(SchemaVersion, constSchemaVersion_IsSplitCatalog);

					bCatalogLoaded = true;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);

			return bCatalogLoaded;
		}

		/// <summary>
		/// Called after ReadCatalogFromFile has loaded a catalog. Model details read from the
		/// previous catalog are dropped, so that LoadModelDetailDatabase reads them again from the
		/// files of the catalog now loaded.
		/// </summary>
		public void Reload_ProductCatalogXML()
		{
			string strRoutineName = "Reload_ProductCatalogXML()";

			m_logClass.LogRoutineIn(strRoutineName);
			m_mdcModelDetailsCollection = new ModelDetailsCollection(m_logClass);
			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Switches the file only when the given path exists. Otherwise the current name is kept
		/// without a log entry. Nothing is reloaded, so ReadCatalogFromFile must follow.
		/// </summary>
		public void OverrideCatalogFilename(string strCatalogFilename)
		{
			string strRoutineName = "OverrideCatalogFilename()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (File.Exists(strCatalogFilename))
				{
					m_strCatalogFilename = strCatalogFilename;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
			m_logClass.LogRoutineOut(strRoutineName);
		}

		public void AdjustForSplitCatalog(string strUpdateSchemaVersion)
		{
			string strRoutineName = "OverrideCatalogFilename()";

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if ((!string.IsNullOrEmpty(strUpdateSchemaVersion) && IsNewerOrEqualVersion(strUpdateSchemaVersion, constSchemaVersion_IsSplitCatalog))
						|| (File.Exists(m_strModelCatalogFilename)))
				{
					m_strCatalogFilename = m_strModelCatalogFilename;
					// The folder part of the model catalog path, so
					// "D:\App\ProductCatalog\ModelCatalog.xml" gives "D:\App\ProductCatalog".
					// LoadModelDetailDatabase passes this folder on to AddModelId.
					m_strAppDirectory = m_strCatalogFilename.Substring(0, m_strCatalogFilename.LastIndexOf(@"\"));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
			m_logClass.LogRoutineOut(strRoutineName);
		}

		/// <summary>
		/// Makes sure the details of one model are in the collection before the index-based lookups
		/// are used. A model already present returns true without being read again. In a legacy
		/// catalog every detail is already in the DataSet, so it returns true at once.
		/// </summary>
		public bool LoadModelDetailDatabase(string strProductModelId)
		{
			string strRoutineName = "LoadModelDetailDatabase()";
			bool bLoadedModel = false;

			m_logClass.LogRoutineIn(strRoutineName);

			try
			{
				if (m_bIsSplitCatalog)
				{
					if (m_mdcModelDetailsCollection.GetIndexFromModelId(strProductModelId) < 0)
					{
						// AddModelId reads the model's data from m_strAppDirectory. Its false
						// result is passed through as a failed load.
						if (m_mdcModelDetailsCollection.AddModelId(m_strAppDirectory, strProductModelId))
						{
							bLoadedModel = true;
						}
					}
					else
					{
						bLoadedModel = true;
					}
				}
				else
				{
					bLoadedModel = true;	// nothing to really check
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
			m_logClass.LogRoutineOut(strRoutineName);

			return bLoadedModel;
		}

		/// <summary>
		/// The index that the int-parameter overloads of GetOSRowsUnderProductModel,
		/// GetLangRowsUnderOS and GetSPRowsUnderLang expect. It is -1 when the model isn't loaded
		/// or the lookup throws.
		/// </summary>
		public int GetIndexFromModelId(string strProductModelId)
		{
			string strRoutineName = "GetIndexFromModelId()";
			int iIndex = -1;

			try
			{
				iIndex = m_mdcModelDetailsCollection.GetIndexFromModelId(strProductModelId);
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return iIndex;
		}

		public bool CompareLocalToUpdateVersions(string strLocalVersion, string strUpdateVersion, out bool bNewerUpdateFound)
		{
			string strRoutineName = @"CompareLocalToUpdateVersions()";
			bNewerUpdateFound = false;
			bool bComparisonDone = false;
			
			try
			{
				string[] strLocal = strLocalVersion.Split('.');
				string[] strUpdate = strUpdateVersion.Split('.');

				if (strLocal.Length == strUpdate.Length && (strLocal.Length == 4))
				{
					for (int iLevel = 0; (iLevel < 4) && (!bNewerUpdateFound); iLevel++)
					{
						try
						{
							// Parts are parsed as decimal. The first part that differs decides,
							// and equal versions run all four levels and report no update.
							int iLocal = Convert.ToInt32(strLocal[iLevel]);
							int iUpdate = Convert.ToInt32(strUpdate[iLevel]);

							if (iLocal > iUpdate)
							{
								break;	// not a new update after all, because this local version appears to be newer
							}
							else if (iLocal < iUpdate)
							{
								bNewerUpdateFound = true;
								break;
							}
						}
						catch (Exception)
						{
							// A part that isn't a number counts as a newer update, so a garbled
							// version on either side still leads to an update.
							bNewerUpdateFound = true;
							break;
						}
					}
					bComparisonDone = true;
				}
				else
				{
					m_logClass.LogError(string.Format(@"[{0:s}] - Versions not in the correct format... Local [{1:s}] Update [{2:s}]", strRoutineName, strLocalVersion, strUpdateVersion));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return bComparisonDone;
		}

		public bool IsNewerOrEqualVersion(string strVersion1, string strVersion2)
		{
			string strRoutineName = @"IsNewerOrEqualVersion()";
			bool bIsNewerOrEqual = false;

			try
			{
				// check for identical status early on
				if (strVersion1 != strVersion2)
				{
					string[] strArr1 = strVersion1.Split('.');
					string[] strArr2 = strVersion2.Split('.');

					// Versions without exactly four parts fall through with false, and so do
					// versions that match at every level without being identical strings.
					if (strArr1.Length == strArr2.Length && (strArr1.Length == 4))
					{
						for (int iLevel = 0; (iLevel < 4) && (bIsNewerOrEqual == false); iLevel++)
						{
							try
							{
								int iArr1 = Convert.ToInt32(strArr1[iLevel]);
								int iArr2 = Convert.ToInt32(strArr2[iLevel]);

								if (iArr1 > iArr2)
								{
									bIsNewerOrEqual = true;
									break;
								}
								else if (iArr1 < iArr2)
								{
									break;
								}
							}
							catch (Exception)
							{
								// As in CompareLocalToUpdateVersions, a part that isn't a number
								// resolves to true.
								bIsNewerOrEqual = true;
								break;
							}
						}
					}
				}
				else
				{
					bIsNewerOrEqual = true;
				}

			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return bIsNewerOrEqual;
		}

		/// <summary>
		/// Tears down every table so the DataSet can be refilled from a different schema. It
		/// expects m_dsProducts to be non-null, and a null one is caught and logged by the outer
		/// handler.
		/// </summary>
		public void ClearProductDataSet()
		{
			string strRoutineName = "ClearProductDataSet()";
			m_logClass.LogRoutineIn(strRoutineName);
			try
			{
				// Repeats the whole pass until the table collection is empty, because failures
				// inside are swallowed and a later pass can finish the job.
				while (m_dsProducts.Tables.Count > 0)
				{
					try
					{
						foreach (DataTable dTable in m_dsProducts.Tables)
						{
							try
							{
								// Parent relations are cleared before constraints because a
								// constraint that a relation depends on can't be removed while
								// that relation exists. The loop retries while constraints remain.
								while (dTable.Constraints.Count > 0)
								{
									try
									{
										dTable.ParentRelations.Clear();
										dTable.Constraints.Clear();
									}
									catch (Exception)
									{
									}
								}
								// Rows are cleared before Dispose, and the table collection is
								// emptied only after every table has been handled.
								dTable.Clear();
								dTable.Dispose();
							}
							catch (Exception)
							{
							}
						}
						m_dsProducts.Tables.Clear();
						m_dsProducts.Dispose();
					}
					catch (Exception)
					{
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
		}

		public string GetQuaraTixNameFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetQuaraTixNameFromId()";
			string strName = "";

			try
			{
				// Find searches the view's sort column, here Id, and returns -1 when no row
				// matches. Every Quaratix lookup below follows the same pattern.
				DataView dv = new DataView(m_dsProducts.Tables["Quaratix"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strQuaraTixId)) >= 0)
				{
					strName = dv[iIdx]["Name"].ToString();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		public string GetQuaraTixUrlFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetQuaraTixUrlFromId()";
			string strUrl = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Quaratix"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strQuaraTixId)) >= 0)
				{
					strUrl = dv[iIdx]["Url"].ToString();
					if (m_bReplaceFtpWithHttp)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpString);
					}
					if (m_bReplaceFtpWithHttps)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpsString);
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strUrl;
		}

		/// <summary>
		/// A CvaFileUrl of "none", in any case, is treated as no URL, and the method returns "" as
		/// it does for an unknown Id.
		/// </summary>
		public string GetQuaraTixCvaFileUrlFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetQuaraTixCvaFileUrlFromId()";
			string strUrl = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Quaratix"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if (((iIdx = dv.Find(strQuaraTixId)) >= 0)
					&& (string.Compare(dv[iIdx]["CvaFileUrl"].ToString(), "none", StringComparison.OrdinalIgnoreCase) != 0))
				{
					strUrl = dv[iIdx]["CvaFileUrl"].ToString();
					if (m_bReplaceFtpWithHttp)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpString);
					}
					if (m_bReplaceFtpWithHttps)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpsString);
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strUrl;
		}

		/// <summary>
		/// Works like the CVA getter: "none" in any case, or an unknown Id, gives "", and other
		/// values get the FTP replacement.
		/// </summary>
		public string GetQuaraTixReleaseNotesUrlFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetQuaraTixReleaseNotesUrlFromId()";
			string strUrl = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Quaratix"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if (((iIdx = dv.Find(strQuaraTixId)) >= 0)
					&& (string.Compare(dv[iIdx]["ReleaseNotesUrl"].ToString(), "none", StringComparison.OrdinalIgnoreCase) != 0))
				{
					strUrl = dv[iIdx]["ReleaseNotesUrl"].ToString();
					if (m_bReplaceFtpWithHttp)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpString);
					}
					if (m_bReplaceFtpWithHttps)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpsString);
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strUrl;
		}

		public bool GetQuaraTixRecordFromId(string strQuaraTixId, out string strName, out string strVersion, out string strPurpose, out string strCategory,
											out int iSize, out string strSupportedOS, out string strSupportedLanguages,
											out DateTime dtDateReleased, out bool bSSMCompliant, out string strUrl)
		{
			string strRoutineName = "GetQuaraTixRecordFromId()";
			bool bRecordFound = false;
			strName = "";
			strVersion = "";
			strPurpose = "";
			strCategory = "";
			iSize = -1;
			strSupportedLanguages = "";
			strSupportedOS = "";
			dtDateReleased = DateTime.MinValue;
			bSSMCompliant = false;
			strUrl = "";
			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Quaratix"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strQuaraTixId)) >= 0)
				{
					strName = dv[iIdx]["Name"].ToString();
					strVersion = dv[iIdx]["Version"].ToString();
					strPurpose = dv[iIdx]["Purpose"].ToString();
					strCategory = dv[iIdx]["Category"].ToString();
					// Convert.ToInt32 takes the stored value as it is, so a non-numeric Size ends
					// in the catch before the later fields are read.
					iSize = Convert.ToInt32(dv[iIdx]["Size"]);
					strSupportedLanguages = dv[iIdx]["SupportedLanguages"].ToString();
					strSupportedOS = dv[iIdx]["SupportedOS"].ToString();
					dtDateReleased = Convert.ToDateTime(dv[iIdx]["DateReleased"]);
					// Only the text "true", in any case, counts as compliant. Anything else,
					// including an empty field, is false.
					bSSMCompliant = (string.Compare(dv[iIdx]["SSMCompliant"].ToString(), "true", StringComparison.OrdinalIgnoreCase) == 0) ? true : false;
					strUrl = dv[iIdx]["Url"].ToString();
					if (m_bReplaceFtpWithHttp)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpString);
					}
					if (m_bReplaceFtpWithHttps)
					{
						strUrl = strUrl.Replace(constFtpString, constHttpsString);
					}
					bRecordFound = true;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return bRecordFound;
		}

		/// <summary>
		/// The form with a long size used by the download, history and install code. It adds the
		/// package's DPBCompliant flag ("true" in any case) and Md5 value, where the catalog has
		/// those columns, to the fields of the form above.
		/// </summary>
		public bool GetQuaraTixRecordFromId(string strQuaraTixId, out string strName, out string strVersion, out string strPurpose, out string strCategory,
											out long lSize, out string strSupportedOS, out string strSupportedLanguages,
											out DateTime dtDateReleased, out bool bSSMCompliant, out bool bDPBCompliant, out string strUrl, out string strMd5)
		{
			int iSize;
			bool bRecordFound = GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
														out iSize, out strSupportedOS, out strSupportedLanguages,
														out dtDateReleased, out bSSMCompliant, out strUrl);
			// The size is widened from the int form, so its range stays that of int, and -1 passes
			// through for an unknown Id.
			lSize = iSize;
			// Looks up the row again by Id. A missing column or Id gives "" and so false, without
			// affecting the record result.
			bDPBCompliant = (string.Compare(GetFieldFromKey("Quaratix", "Id", strQuaraTixId, "DPBCompliant"), "true", StringComparison.OrdinalIgnoreCase) == 0);
			strMd5 = GetFieldFromKey("Quaratix", "Id", strQuaraTixId, "Md5");

			return bRecordFound;
		}

		/// <summary>
		/// The COLID list (comma separated) of the QuaraTix, or "" when the Id is absent.
		/// </summary>
		public string GetQuaraTixColidFromId(string strQuaraTixId)
		{
			return GetFieldFromKey("Quaratix", "Id", strQuaraTixId, "COLID");
		}

		/// <summary>
		/// The field of the table row whose key column holds strKey. Returns "" when no row has
		/// that key or the table has no such field.
		/// </summary>
		private string GetFieldFromKey(string strTable, string strKeyColumn, string strKey, string strField)
		{
			string strRoutineName = "GetFieldFromKey()";
			string strValue = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables[strTable],
											"",
											strKeyColumn,
											DataViewRowState.CurrentRows);

				int iIdx;
				// The column check comes first, so a catalog without strField returns "" without
				// searching or throwing.
				if (dv.Table.Columns.Contains(strField) && ((iIdx = dv.Find(strKey)) >= 0))
				{
					strValue = dv[iIdx][strField].ToString();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strValue;
		}

		/// <summary>
		/// Finds the row with DataView.Find on the Name sort column. The match follows the table's
		/// CaseSensitive setting.
		/// </summary>
		public string GetShortNameFromModelName(string strModelName)
		{
			string strRoutineName = "GetShortNameFromModelName()";
			string strName = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["ProductModel"],
											"",
											"Name",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strModelName))	>= 0)
				{
					strName = dv[iIdx]["ShortName"].ToString();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		/// <summary>
		/// Split catalogs take the short name from the model details collection by numeric Id. A
		/// non-numeric Id throws in Convert.ToInt32 and a negative one is skipped, and both return
		/// "". Legacy catalogs search ProductModel by ProductModel_Id.
		/// </summary>
		public string GetShortNameFromModelId(string strModelId)
		{
			string strRoutineName = "GetShortNameFromModelId()";
			string strName = "";

			try
			{
				if (m_bIsSplitCatalog)
				{
					int iId = Convert.ToInt32(strModelId);
					if (iId >= 0)
					{
						strName = m_mdcModelDetailsCollection.GetShortNameFromModelId(iId);
					}
				}
				else
				{
					DataView dv = new DataView(m_dsProducts.Tables["ProductModel"],
												"",
												"ProductModel_Id",
												DataViewRowState.CurrentRows);

					int iIdx;
					if ((iIdx = dv.Find(strModelId)) >= 0)
					{
						strName = dv[iIdx]["ShortName"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}
		
		/// <summary>
		/// A missing Id returns the -1 default from GetQuaraTixRecordFromId. The clamp to 0 applies
		/// only to a record that was found.
		/// </summary>
		public int GetQuaraTixSizeFromId(string strQuaraTixId)
		{
			string strRoutineName		= "GetQuaraTixSizeFromId()";
			string strName;
			string strVersion;
			string strPurpose;
			string strCategory;
			int	 iSize					= 0;
			string strSupportedOS;
			string strSupportedLanguages;
			DateTime dtDateReleased;
			bool bSSMCompliant;
			string strUrl;

			try
			{
				if (GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
											out iSize, out strSupportedOS, out strSupportedLanguages,
											out dtDateReleased, out bSSMCompliant, out strUrl))
				{
					// make sure something is making sense
					if (iSize < 0)
					{
						// A found record with a negative size is reported as 0.
						iSize = 0;
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return iSize;
		}

		/// <summary>
		/// Uses the full record lookup and keeps only the SSM flag, which that lookup sets to false
		/// before searching, so an unknown Id gives false.
		/// </summary>
		public bool GetSSMCompliantFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetSSMCompliantFromId()";
			string strName;
			string strVersion;
			string strPurpose;
			string strCategory;
			int iSize;
			string strSupportedOS;
			string strSupportedLanguages;
			DateTime dtDateReleased;
			bool bSSMCompliant = false;
			string strUrl;

			try
			{
				GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
										out iSize, out strSupportedOS, out strSupportedLanguages,
										out dtDateReleased, out bSSMCompliant, out strUrl);
				// ignore return value at this point
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return bSSMCompliant;
		}

		/// <summary>
		/// Returns "" for an unknown Id because the record lookup clears strCategory before
		/// searching.
		/// </summary>
		public string GetCategoryFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetCategoryFromId()";
			string strName;
			string strVersion;
			string strPurpose;
			string strCategory = "";
			int iSize;
			string strSupportedOS;
			string strSupportedLanguages;
			DateTime dtDateReleased;
			bool bSSMCompliant;
			string strUrl;

			try
			{
				GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
										out iSize, out strSupportedOS, out strSupportedLanguages,
										out dtDateReleased, out bSSMCompliant, out strUrl);
				// ignore return value at this point
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strCategory;
		}

		/// <summary>
		/// The initial values are overwritten by the record lookup's own defaults, so an unknown Id
		/// still yields "".
		/// </summary>
		public string GetNameFromId(string strQuaraTixId)
		{
			string strRoutineName = "GetNameFromId()";
			string strName = "";
			string strVersion = "";
			string strPurpose = "";
			string strCategory = "";
			DateTime dtDateReleased = DateTime.MinValue;
			string strUrl = "";
			int iSize = -1;
			bool bSSMCompliant = false;
			string strSupportedOS = "";
			string strSupportedLanguages = "";


			try
			{
				GetQuaraTixRecordFromId(strQuaraTixId, out strName, out strVersion, out strPurpose, out strCategory,
										out iSize, out strSupportedOS, out strSupportedLanguages,
										out dtDateReleased, out bSSMCompliant, out strUrl);
				// ignore return value at this point
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}
		
		public string CalculateFailSafeFilename(string strFilename, bool bFailSafe)
		{
			string strRoutineName = "CalculateFailSafeFilename()";
			string strNewFilename = strFilename;
			
			try
			{
				if (bFailSafe)
				{
					if (strFilename.IndexOf(@"/caps-quaratix/") < 0)
					{
						string strPreDir;
						string strPostDir;
						// Without "/quaratix/" in the text, IndexOf gives -1 and Substring throws.
						// The catch logs it and the original name is returned.
						strPreDir = strFilename.Substring(0, strFilename.IndexOf(@"/quaratix/"));
						strPostDir = strFilename.Substring(strFilename.IndexOf(@"/quaratix/")); 
						strNewFilename = strPreDir + @"/caps-quaratix" + strPostDir;
						m_logClass.LogStatus(string.Format(@"FAILSAFE QuaraTix URL: [{0:s}]", strNewFilename));
					}
					else
					{
						m_logClass.LogWarning(string.Format(@"Failsafe location already attempted"));
						m_logClass.LogStatus(string.Format(@"QuaraTix URL: [{0:s}]", strFilename));
					}
				}
				else
				{
					m_logClass.LogStatus(string.Format(@"QuaraTix URL: [{0:s}]", strFilename));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			m_logClass.LogRoutineOut(strRoutineName);

			return strNewFilename;
		}
		
		/// <summary>
		/// Walks the ProductModel rows in table order; the view's sort is not used for the search.
		/// The first row wins whose SystemID text contains strSystemID and whose ShortName is
		/// contained in strSystemModelName, both ignoring case.
		/// </summary>
		public string GetProductModelFromSystemID(string strSystemID, string strSystemModelName, bool bReturnId)
		{
			string strRoutineName = "GetProductModelFromSystemID()";
			string strModelNameOrId = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["ProductModel"],
											"",
											"SystemID",
											DataViewRowState.CurrentRows);

				foreach (DataRow dRow in dv.Table.Rows)
				{
					string strSys = dRow["SystemID"].ToString();
					// A substring test, so a SystemID cell "AB12 CD34" matches "cd34". Rows with
					// an empty SystemID or ShortName are skipped, because an empty string would
					// match any input.
					if (!string.IsNullOrEmpty(strSys)
						&& strSys.IndexOf(strSystemID, StringComparison.OrdinalIgnoreCase) >= 0)
					{
						string strShortName = dRow["ShortName"].ToString();
						if (!string.IsNullOrEmpty(strShortName)
							&& strSystemModelName.IndexOf(strShortName, StringComparison.OrdinalIgnoreCase) >= 0)
						{
							// Split catalogs key models by the Id column, legacy catalogs by
							// ProductModel_Id. The name case reads Name in both.
							if (m_bIsSplitCatalog)
							{
								strModelNameOrId = dRow[bReturnId ? "Id" : "Name"].ToString();
							}
							else
							{
								strModelNameOrId = dRow[bReturnId ? "ProductModel_Id" : "Name"].ToString();
							}
							break;
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strModelNameOrId;
		}
		
		/// <summary>
		/// Two lookups: model Name to its ProductFamily_Id, then that family row to its Id or Name.
		/// A miss at either step returns "".
		/// </summary>
		public string GetProductFamilyFromProductModel(string strProductModelName, bool bReturnId)
		{
			string strRoutineName = "GetProductFamilyFromProductModel()";
			string strProductFamilyId = "";
			string strProductFamily = "";

			try
			{
				DataView dvModel = new DataView(m_dsProducts.Tables["ProductModel"],
											"",
											"Name",
											DataViewRowState.CurrentRows);

				int iModel;
				if ((iModel = dvModel.Find(strProductModelName)) >= 0)
				{
					strProductFamilyId = dvModel[iModel]["ProductFamily_Id"].ToString();

					DataView dvFamily = new DataView(m_dsProducts.Tables["ProductFamily"],
											"",
											"ProductFamily_Id",
											DataViewRowState.CurrentRows);
					int iFamily;
					if ((iFamily = dvFamily.Find(strProductFamilyId)) >= 0)
					{
						strProductFamily = dvFamily[iFamily][bReturnId ? "ProductFamily_Id" : "Name"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strProductFamily;
		}

		/// <summary>
		/// Works like the family lookup one level up: family Name to ProductLine_Id, then the line
		/// row to its Id or Name.
		/// </summary>
		public string GetProductLineFromProductFamily(string strProductFamilyName, bool bReturnId)
		{
			string strRoutineName = "GetProductLineFromProductFamily()";
			string strProductLineId = "";
			string strProductLine = "";

			try
			{
				DataView dvFamily = new DataView(m_dsProducts.Tables["ProductFamily"],
											"",
											"Name",
											DataViewRowState.CurrentRows);

				int iFamily;
				if ((iFamily = dvFamily.Find(strProductFamilyName)) >= 0)
				{
					strProductLineId = dvFamily[iFamily]["ProductLine_Id"].ToString();

					DataView dvLine = new DataView(m_dsProducts.Tables["ProductLine"],
											"",
											"ProductLine_Id",
											DataViewRowState.CurrentRows);
					int iLine;
					if ((iLine = dvLine.Find(strProductLineId)) >= 0)
					{
						strProductLine = dvLine[iLine][bReturnId ? "ProductLine_Id" : "Name"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strProductLine;
		}

		/// <summary>
		/// Finds an OperatingSystem row whose MSName equals strMSOSName exactly, case included,
		/// since it uses == rather than Find. Of those rows, the first whose Id is also offered for
		/// the model wins.
		/// </summary>
		public string GetOSNameFromOSMSName(string strMSOSName, string strProductModelId, bool bReturnId)
		{
			string strRoutineName = "GetOSNameFromOSMSName()";
			string strOSNameOrId = "";

			try
			{
				if (m_bIsSplitCatalog)
				{
					DataView dvOSName = new DataView(m_dsProducts.Tables["OperatingSystem"],
												"",
												"MSName",
												DataViewRowState.CurrentRows);
					// The per-model OS view comes from the model details collection, which
					// LoadModelDetailDatabase fills for this model.
					DataView dvOSId = m_mdcModelDetailsCollection.GetOSDataViewForProductModelId(strProductModelId);

					foreach (DataRow dRow in dvOSName.Table.Rows)
					{
						if (dRow["MSName"].ToString() == strMSOSName)
						{
							string strOSId = dRow["Id"].ToString();

							int iIdx;
							if ((iIdx = dvOSId.Find(strOSId)) >= 0)
							{
								strOSNameOrId = dRow[bReturnId ? "Id" : "Name"].ToString();
								break;
							}
						}
					}
				}
				else
				{
					DataView dvOSName = new DataView(m_dsProducts.Tables["OperatingSystem"],
												"",
												"MSName",
												DataViewRowState.CurrentRows);
					// The model Id is placed unquoted in the filter, so it must be numeric text.
					// An empty Id makes the filter invalid, and the exception ends in the catch
					// with "".
					DataView dvOSId = new DataView(m_dsProducts.Tables["OS"],
												"ProductModel_Id = " + strProductModelId,
												"Id",
												DataViewRowState.CurrentRows);

					foreach (DataRow dRow in dvOSName.Table.Rows)
					{
						if (dRow["MSName"].ToString() == strMSOSName)
						{
							string strOSId = dRow["Id"].ToString();

							int iIdx;
							if ((iIdx = dvOSId.Find(strOSId)) >= 0)
							{
								strOSNameOrId = dRow[bReturnId ? "Id" : "Name"].ToString();
								break;
							}
						}
					}
				}

			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strOSNameOrId;
		}

		public string GetOSNameFromOSMSName(string strMSOSName, bool bReturnId)
		{
			string strRoutineName = "GetOSNameFromOSMSName()";
			string strName = "";

			try
			{
				if (VersionCompare(SchemaVersion, 1, 0, 0, 7) >= 0)
				{
					DataView dv = new DataView(m_dsProducts.Tables["OperatingSystem"],
												"",
												"MSName",
												DataViewRowState.CurrentRows);

					int iIdx;
					if ((iIdx = dv.Find(strMSOSName)) >= 0)
					{
						strName = dv[iIdx][bReturnId ? "Id" : "Name"].ToString();
					}
				}
				else
				{
					m_logClass.LogWarning(string.Format(@"Schema version [{0:s}] does not support OS MS names", m_strSchemaVersion));
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		/// <summary>
		/// Chains two lookups. First the OperatingSystem Id for the MS name, limited to this model.
		/// Then the model's OS row with that Id, whose OS_Id is returned. That OS_Id is the strOSId
		/// that GetLangIdFromLCID filters the Lang rows by.
		/// </summary>
		public string GetOSIdFromOSMSName(string strMSOSName, string strProductModelId)
		{
			string strRoutineName = "GetOSIdFromOSMSName()";
			string strOperatingSystemId = "";
			string strId = "";

			try
			{
				strOperatingSystemId = GetOSNameFromOSMSName(strMSOSName, strProductModelId, true);
				if (m_bIsSplitCatalog)
				{
					DataView dv = m_mdcModelDetailsCollection.GetOSDataViewForProductModelId(strProductModelId);

					int iIdx;
					if ((iIdx = dv.Find(strOperatingSystemId)) >= 0)
					{
						strId = dv[iIdx]["OS_Id"].ToString();
					}
				}
				else
				{
					DataView dv = new DataView(m_dsProducts.Tables["OS"],
												"ProductModel_Id = " + strProductModelId,
												"Id",
												DataViewRowState.CurrentRows);

					int iIdx;
					if ((iIdx = dv.Find(strOperatingSystemId)) >= 0)
					{
						strId = dv[iIdx]["OS_Id"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strId;
		}

		/// <summary>
		/// On a miss, the first two characters are replaced by "00" and the lookup runs once more.
		/// "1A2B" retries as "002B". A miss on "002B" produces "002B" again, so the equality check
		/// ends the recursion. Input shorter than two characters throws in Substring and returns
		/// "".
		/// </summary>
		public string GetLangNameFromLCID(string strLCID, bool bReturnId)
		{
			string strRoutineName = "GetLangNameFromLCID()";
			string strName = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Language"],
											"",
											"LCID",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strLCID)) >= 0)
				{
					strName = dv[iIdx][bReturnId ? "Id" : "Name"].ToString();
				}
				else
				{
					// one of the conversion routines is not correct :)
					string strAltLCID = string.Format(@"00{0:s}", strLCID.Substring(2));
					if (strAltLCID != strLCID)
					{
						strName = GetLangNameFromLCID(strAltLCID, bReturnId);
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		/// <summary>
		/// Mirrors GetOSIdFromOSMSName one level down. The Language Id for the LCID is matched
		/// against the language rows of this model and OS, and their Lang_Id is returned. Split
		/// catalogs read these rows from the collection, legacy ones from Lang filtered by the
		/// unquoted OS_Id.
		/// </summary>
		public string GetLangIdFromLCID(string strLCID, string strOSId, string strProductModelId)
		{
			string strRoutineName = "GetLangIdFromLCID()";
			string strLanguageId = "";
			string strId = "";

			try
			{
				strLanguageId = GetLangNameFromLCID(strLCID, true);
				if (m_bIsSplitCatalog)
				{
					DataView dv = m_mdcModelDetailsCollection.GetLangDataViewForProductModelId(strProductModelId, strOSId);

					int iIdx;
					if ((iIdx = dv.Find(strLanguageId)) >= 0)
					{
						strId = dv[iIdx]["Lang_Id"].ToString();
					}
				}
				else
				{
					DataView dv = new DataView(m_dsProducts.Tables["Lang"],
												"OS_Id = " + strOSId,
												"Id",
												DataViewRowState.CurrentRows);

					int iIdx;
					if ((iIdx = dv.Find(strLanguageId)) >= 0)
					{
						strId = dv[iIdx]["Lang_Id"].ToString();
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strId;
		}

		/// <summary>
		/// The name is trimmed, unlike the MS-name lookups, which return fields untrimmed.
		/// </summary>
		public string GetOperatingSystemName(string strOS_Id)
		{
			string strRoutineName = "GetOperatingSystemName()";
			string strName = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["OperatingSystem"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strOS_Id)) >= 0)
				{
					strName = dv[iIdx]["Name"].ToString().Trim();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}
		
		public string GetLanguageName(string strLang_Id)
		{
			string strRoutineName = "GetLanguageName()";
			string strName = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["Language"],
											"",
											"Id",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strLang_Id)) >= 0)
				{
					strName = dv[iIdx]["Name"].ToString().Trim();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		/// <summary>
		/// The OSBase (such as "wt64") of the OperatingSystem row with this Name, or "".
		/// </summary>
		public string GetOSBaseFromOSName(string strOSName)
		{
			return GetFieldFromKey("OperatingSystem", "Name", strOSName, "OSBase");
		}

		/// <summary>
		/// An exact Find on the MSName column that returns the SSMName field, or "" when no row
		/// matches.
		/// </summary>
		public string GetSSMOSNameFromOSMSName(string strMSOSName)
		{
			string strRoutineName = "GetSSMOSNameFromOSMSName()";
			string strName = "";

			try
			{
				DataView dv = new DataView(m_dsProducts.Tables["OperatingSystem"],
											"",
											"MSName",
											DataViewRowState.CurrentRows);

				int iIdx;
				if ((iIdx = dv.Find(strMSOSName)) >= 0)
				{
					strName = dv[iIdx]["SSMName"].ToString();
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return strName;
		}

		/// <summary>
		/// Returns the table's own row collection, not a copy. It is null before any load, and a
		/// later ReadCatalogFromFile clears and disposes the table behind it.
		/// </summary>
		public DataRowCollection GetOSRows()
		{
			string strRoutineName = "GetOSRows()";
			DataRowCollection drcOSs = null;

			try
			{
				if (m_dsProducts != null)
				{
					drcOSs = m_dsProducts.Tables["OperatingSystem"].Rows;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcOSs;
		}
		
		public DataRowCollection GetLanguageRows()
		{
			string strRoutineName = "GetLanguageRows()";
			DataRowCollection drcLangs = null;

			m_logClass.LogRoutineIn(strRoutineName);
			try
			{
				if (m_dsProducts != null)
				{
					drcLangs = m_dsProducts.Tables["Language"].Rows;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}
			m_logClass.LogRoutineOut(strRoutineName);

			return drcLangs;
		}

		public DataRowCollection GetProductLineRows()
		{
			string strRoutineName = "GetProductLineRows()";
			DataRowCollection drcProductLines = null;

			try
			{
				if (m_dsProducts != null)
				{
					drcProductLines = m_dsProducts.Tables["ProductLine"].Rows;
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcProductLines;
		}

		/// <summary>
		/// Select returns an array sorted by Name. The Id is quoted in the filter, so an Id
		/// containing a single quote makes the filter fail and the method returns null.
		/// </summary>
		public DataRow[] GetProductFamilyRowsUnderProductLine(string strProductLine_Id)
		{
			string strRoutineName = "GetProductFamilyRowsUnderProductLine()";
			DataRow[] drcProductFamilies = null;

			try
			{
				if (m_dsProducts != null)
				{
					drcProductFamilies = m_dsProducts.Tables["ProductFamily"].Select(string.Format(@"ProductLine_Id = '{0:s}'", strProductLine_Id), @"Name ASC");
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcProductFamilies;
		}

		public DataRow[] GetProductModelRowsUnderProductFamily(string strProductFamily_Id)
		{
			string strRoutineName = "GetProductModelRowsUnderProductFamily()";
			DataRow[] drcProductModels = null;

			try
			{
				if (m_dsProducts != null)
				{
					drcProductModels = m_dsProducts.Tables["ProductModel"].Select(string.Format(@"ProductFamily_Id = '{0:s}'", strProductFamily_Id), @"Name ASC");
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcProductModels;
		}

		/// <summary>
		/// The name differs in case from "Quaratix" used elsewhere. DataSet table lookup falls back
		/// to a case-insensitive match when only one table fits. Returns an empty array, never
		/// null, when the lookup fails.
		/// </summary>
		public string[] GetQuaraTixIds()
		{
			string strRoutineName = "GetQuaraTixIds()";
			List<string> lstQuaraTixIds = new List<string>();

			try
			{
				DataRow[] drcQuaraTixs = m_dsProducts.Tables[@"QuaraTix"].Select("", @"Id ASC");
				foreach (DataRow dr in drcQuaraTixs)
				{
					lstQuaraTixIds.Add(dr["Id"].ToString());
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return lstQuaraTixIds.ToArray();
		}

		/// <summary>
		/// Legacy form, keyed by ProductModel_Id. In a split catalog it logs an error and returns
		/// null, and the int-index overload must be used instead.
		/// </summary>
		public DataRow[] GetOSRowsUnderProductModel(string strProductModel_Id)
		{
			string strRoutineName = "GetOSRowsUnderProductModel()";
			DataRow[] drcOSs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Nonlegacy routine should have been called", strRoutineName));
					}
					else
					{
						drcOSs = m_dsProducts.Tables["OS"].Select(string.Format(@"ProductModel_Id = '{0:s}'", strProductModel_Id), @"Id ASC");
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcOSs;
		}

		public DataRow[] GetLangRowsUnderOS(string strOS_Id)
		{
			string strRoutineName = "GetLangRowsUnderOS()";
			DataRow[] drcLangs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Nonlegacy routine should have been called", strRoutineName));
					}
					else
					{
						drcLangs = m_dsProducts.Tables["Lang"].Select(string.Format(@"OS_Id = '{0:s}'", strOS_Id), @"Id ASC");
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcLangs;
		}

		/// <summary>
		/// Legacy form of the last level of the model, OS, language and package chain. Each level
		/// passes its row Id to the next.
		/// </summary>
		public DataRow[] GetSPRowsUnderLang(string strLang_Id, bool bShowLatestQuaraTixs)
		{
			string strRoutineName = "GetSPRowsUnderLang()";
			DataRow[] drcQuaratixs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Nonlegacy routine should have been called", strRoutineName));
					}
					else
					{
						// When bShowLatestQuaraTixs is set, rows whose S column equals '1' are left
						// out.
						string strFilter = string.Format(@"Lang_Id = '{0:s}'{1:s}",
															strLang_Id,
															bShowLatestQuaraTixs ? " AND S <> '1'" : "");
						drcQuaratixs = m_dsProducts.Tables["SP"].Select(strFilter, @"Id ASC");
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcQuaratixs;
		}

		/// <summary>
		/// Split form. iCollectionIndex comes from GetIndexFromModelId after
		/// LoadModelDetailDatabase has loaded the model. In a legacy catalog it logs an error and
		/// returns null.
		/// </summary>
		public DataRow[] GetOSRowsUnderProductModel(int iCollectionIndex)
		{
			string strRoutineName = "GetOSRowsUnderProductModel()";
			DataRow[] drcOSs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						drcOSs = m_mdcModelDetailsCollection.GetOSRowsUnderProductModel(iCollectionIndex);
					}
					else
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Legacy routine should have been called", strRoutineName));
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcOSs;
		}

		/// <summary>
		/// Split form. The language rows come from the model details collection at
		/// iCollectionIndex, for the given OS.
		/// </summary>
		public DataRow[] GetLangRowsUnderOS(int iCollectionIndex, string strOS_Id)
		{
			string strRoutineName = "GetLangRowsUnderOS()";
			DataRow[] drcLangs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						drcLangs = m_mdcModelDetailsCollection.GetLangRowsUnderOS(iCollectionIndex, strOS_Id);
					}
					else
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Legacy routine should have been called", strRoutineName));
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcLangs;
		}

		/// <summary>
		/// Split form of the package lookup. The collection applies bShowLatestQuaraTixs.
		/// </summary>
		public DataRow[] GetSPRowsUnderLang(int iCollectionIndex, string strLang_Id, bool bShowLatestQuaraTixs)
		{
			string strRoutineName = "GetSPRowsUnderLang()";
			DataRow[] drcQuaratixs = null;

			try
			{
				if (m_dsProducts != null)
				{
					if (m_bIsSplitCatalog)
					{
						drcQuaratixs = m_mdcModelDetailsCollection.GetSPRowsUnderLang(iCollectionIndex, strLang_Id, bShowLatestQuaraTixs);
					}
					else
					{
						m_logClass.LogError(string.Format(@"[{0:s}] - Legacy routine should have been called", strRoutineName));
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return drcQuaratixs;
		}

		/// <summary>
		/// VersionCompare routine
		/// returns -1,0,1 based on match to parameters</summary>
		/// <param name="strVersion">Version number on catalog to compare to given params</param>
		/// <param name="iMajor">Major version number to compare</param>
		/// <param name="iMinor">Minor version number to compare</param>
		/// <param name="iBuild">Build version number to compare</param>
		/// <param name="iRevision">Revision version number to compare</param>
		private int VersionCompare(string strVersion, int iMajor, int iMinor, int iBuild, int iRevision)
		{
			string strRoutineName = "VersionCompare()";
			int iResult = 0;

			try
			{
				// A null or empty version, or one without four parts, leaves the result at 0, the
				// same as an exact match.
				if (!string.IsNullOrEmpty(strVersion))
				{
					string[] strAryItems = strVersion.Split('.');

					if (strAryItems != null)
					{
						if (strAryItems.Length == 4)
						{
							int iMajorResult	= ConvertStringToInt(strAryItems[0].Trim());
							int iMinorResult	= ConvertStringToInt(strAryItems[1].Trim());
							int iBuildResult	= ConvertStringToInt(strAryItems[2].Trim());
							int iRevisionResult = ConvertStringToInt(strAryItems[3].Trim());

							// Equality needs all four parts to match. The chain below checks for
							// "less than" from the major part down, and every other case counts as
							// greater.
							if (((iMajorResult == iMajor)
									&& (iMinorResult == iMinor)
									&& (iBuildResult == iBuild)
									&& (iRevisionResult == iRevision)))
							{
								// identical versions
								iResult =  0;
							}
							else if ((iMajorResult < iMajor)
										|| ((iMajorResult == iMajor)
										&& (iMinorResult < iMinor))
										|| ((iMajorResult == iMajor)
										&& (iMinorResult == iMinor)
										&& (iBuildResult < iBuild))
										|| ((iMajorResult == iMajor)
											&& (iMinorResult == iMinor)
											&& (iBuildResult == iBuild)
											&& (iRevisionResult < iRevision)))
							{
								// less than version being compared
								iResult = -1;
							}
							else
							{
								// more than version being compared
								iResult = 1;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return iResult;
		}

		/// <summary>
		/// Parses in base 16, so "1F" gives 31. Failures return -1 and log the text that failed to
		/// parse.
		/// </summary>
		private int ConvertStringToInt(string strNumber)
		{
			string strRoutineName = "ConvertStringToInt()";
			int iResult = -1;

			try
			{
				iResult = Convert.ToInt32(strNumber, 16);
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
				m_logClass.LogException(string.Format(@"Offending number: [{0:s}]", strNumber));
			}

			return iResult;
		}

		/// <summary>
		/// The Id is placed inside a LIKE pattern as is, so the match is a substring test on HWID.
		/// Wildcard or bracket characters in strHWID act as pattern characters, and a single quote
		/// breaks the filter and returns null.
		/// </summary>
		public DataRow [] GetQuaraTixsFromHardwareId(string strHWID)
		{
			string strRoutineName = "GetQuaraTixsFromHardwareId()";
			DataRow[] dr = null;

			try
			{
				if (m_dsProducts != null)
				{
					string strFilter = string.Format(@"HWID like '%{0:s}%'", strHWID);
					dr = m_dsProducts.Tables["HW"].Select(strFilter, "HWID ASC");
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return dr;
		}

		/// <summary>
		/// Returns the HW rows whose SP column equals the Id exactly. It is null before a load or
		/// when the filter fails.
		/// </summary>
		public DataRow[] GetHardwareIdsForQuaraTix(string strQuaraTixId)
		{
			string strRoutineName = "GetHardwareIdsForQuaraTix()";
			DataRow[] dr = null;

			try
			{
				if (m_dsProducts != null)
				{
					string strFilter = string.Format(@"SP = '{0:s}'", strQuaraTixId);
					dr = m_dsProducts.Tables["HW"].Select(strFilter, "SP ASC");
				}
			}
			catch (Exception ex)
			{
				m_logClass.LogException(string.Format(@"[{0:s}] - {1:s}", strRoutineName, ex.Message));
			}

			return dr;
		}
	}
}
