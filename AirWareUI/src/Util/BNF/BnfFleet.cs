/*
 * Keeps one shared fleet catalog, read from the app's bundled BNFConfig.json asset at
 * construction. VerifyFleet checks the copy under Globals.BNFDataPath. When that copy is absent,
 * unreadable or of another Version, it unpacks the bundled BNF_ISPMS.zip there and writes the
 * bundled config beside it. Config hands out deep copies so callers never alter the shared one.
 */
using System;
using Android.App;

using Newtonsoft.Json;

using System.IO.Compression;
using System.IO;
using Shared;

namespace AirWare.UI.Util.BNF
{
	public class BnfFleet
	{
		protected const string CFG_FILE_NAME = "BNFConfig.json";
		protected const string ZIP_FILE_NAME = "BNF_ISPMS.zip";

		private static BnfFleet _instance = new BnfFleet();
		private static object syncLock = new object();

		public static BnfFleet Instance
		{
			get
			{
				// _instance is already created by its field initializer, so the locked
				// double-check only builds one if it is null.
				if( _instance == null )
				{
					lock( syncLock )
					{
						if( _instance == null )
						{
							_instance = new BnfFleet();
						}
					}
				}

				return _instance;
			}
		}

		protected BnfConfig _config;

		public BnfFleet()
		{
			StreamReader sr = new StreamReader( Application.Context.Assets.Open( CFG_FILE_NAME ) );

			String bnfCfgJson = sr.ReadToEnd();

			_config = JsonConvert.DeserializeObject<BnfConfig>( bnfCfgJson );
		}

		public void VerifyFleet()
		{
			DateTime start = DateTime.Now;

			bool isOk = false;

			var cfgFilePath = Path.Combine( Globals.BNFDataPath, CFG_FILE_NAME );

			try
			{
				if( Directory.Exists( Globals.BNFDataPath ) && 
				    File.Exists( cfgFilePath ) )
				{
					using( StreamReader sr = new StreamReader( File.OpenRead( cfgFilePath ) ) )
					{
						String bnfCfgJson = sr.ReadToEnd();
						BnfConfig cfg = JsonConvert.DeserializeObject<BnfConfig>( bnfCfgJson );

						// A null result, as from empty JSON, leaves isOk false and forces
						// extraction, as does any exception while opening or parsing the file.
						if( cfg != null )
							isOk = _config.Version == cfg.Version;

					}
				}
			}
			catch( Exception )
			{
				isOk = false;
			}

			if( !isOk )
			{
				try
				{
					if( !Directory.Exists( Globals.BNFDataPath ) )
						Directory.CreateDirectory( Globals.BNFDataPath );

					using( ZipArchive zip = new ZipArchive( Application.Context.Assets.Open( ZIP_FILE_NAME ), ZipArchiveMode.Read ) )
					{
						foreach( ZipArchiveEntry entry in zip.Entries )
						{
							String finalPath = Globals.BNFDataPath + Java.IO.File.Separator + entry.FullName;
							FileInfo finalInfo = new FileInfo( finalPath );
							if( !Directory.Exists( finalInfo.DirectoryName ) )
								Directory.CreateDirectory( finalInfo.DirectoryName );
							// Extracts only when the target's attributes are not exactly
							// Directory, overwriting existing files. A path that does not exist
							// yet passes this test.
							if( finalInfo.Attributes != FileAttributes.Directory )
								entry.ExtractToFile( finalPath, true );
						}
					}

					// The config is written only after every entry is extracted, so a failure part
					// way leaves no matching config and the next call extracts again.
					String bnfCfgJson = JsonConvert.SerializeObject( _config );

					using( StreamWriter outputFile = new StreamWriter( cfgFilePath, false ) )
					{
						outputFile.Write( bnfCfgJson );
						outputFile.Flush();
					}
				}
				catch( Exception e )
				{
					SollazaLogger.WriteLine( "ERROR loading fleet. " + e.Message );
				}
			}

			var processDuration = DateTime.Now - start;
			SollazaLogger.WriteLine( $"*** Process took {processDuration.TotalMilliseconds} ms" );
		}

		public BnfConfig Config { get { return _config.Copy(); } }

	}
}
