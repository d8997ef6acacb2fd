/*
 * Sets up and tears down four IIS applications for grid images and scripts under a named web site,
 * with one create and one destroy method for IIS 5/6 and another pair for IIS 7, and then copies
 * or removes the files those applications serve. Each create or destroy method returns an
 * InfragisticsSiteDetails whose four paths are what PublishIGFiles and UnpublishIGFiles take. A
 * setup therefore calls a create method and then PublishIGFiles, and a removal calls a destroy
 * method and then UnpublishIGFiles.
 */
namespace MeltaTor.Shared.Helpers
{
	public class InfragisticsInstaller
	{
		public InfragisticsInstaller()
		{
		}

		/// <summary>
		/// Any of the four applications already on the site is removed before all four are created
		/// again, so a repeated install replaces existing applications instead of adding to them.
		/// The paths stored in the result are the values CreateApplicationIIS5Or6 returns.
		/// </summary>
		public static InfragisticsSiteDetails CreateIGApplicationsIIS5or6(string webSiteName)
		{
			InfragisticsSiteDetails details = new InfragisticsSiteDetails();

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_images"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_images");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_scripts"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_scripts");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_images2"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_images2");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_scripts2"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_scripts2");
			}

			details.Grid2ImagesAppPath = IISHelper.CreateApplicationIIS5Or6(webSiteName, "ig_grid2_images", "");
			details.Grid2ScriptsAppPath = IISHelper.CreateApplicationIIS5Or6(webSiteName, "ig_grid2_scripts", "");
			details.Grid2Images2AppPath = IISHelper.CreateApplicationIIS5Or6(webSiteName, "ig_grid2_images2", "");
			details.Grid2Scripts2AppPath = IISHelper.CreateApplicationIIS5Or6(webSiteName, "ig_grid2_scripts2", "");

			return details;
		}

		/// <summary>
		/// Removes existing applications the same way as the IIS 5/6 version. Here the create calls
		/// return nothing, so all four applications are created first and their physical paths are
		/// then read back from IIS into the result.
		/// </summary>
		public static InfragisticsSiteDetails CreateIGApplicationsIIS7(string webSiteName)
		{
			InfragisticsSiteDetails details = new InfragisticsSiteDetails();

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_images"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_images");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_scripts"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_scripts");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_images2"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_images2");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_scripts2"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_scripts2");
			}

			IISHelper.CreateApplicationIIS7(webSiteName, "ig_grid2_images");
			IISHelper.CreateApplicationIIS7(webSiteName, "ig_grid2_scripts");
			IISHelper.CreateApplicationIIS7(webSiteName, "ig_grid2_images2");
			IISHelper.CreateApplicationIIS7(webSiteName, "ig_grid2_scripts2");

			details.Grid2ImagesAppPath = IISHelper.GetApplicationPhysicalPathIIS7(webSiteName, "ig_grid2_images");
			details.Grid2ScriptsAppPath = IISHelper.GetApplicationPhysicalPathIIS7(webSiteName, "ig_grid2_scripts");
			details.Grid2Images2AppPath = IISHelper.GetApplicationPhysicalPathIIS7(webSiteName, "ig_grid2_images2");
			details.Grid2Scripts2AppPath = IISHelper.GetApplicationPhysicalPathIIS7(webSiteName, "ig_grid2_scripts2");

			return details;
		}

		/// <summary>
		/// Only removes the applications. The returned paths are built from baseLocation instead of
		/// being read from IIS, which still works after the applications are gone, and they are the
		/// folders UnpublishIGFiles deletes. For example, a baseLocation of C:\Web gives
		/// C:\Web\ig_grid2_images.
		/// </summary>
		public static InfragisticsSiteDetails DestroyIGApplicationsIIS7(string baseLocation, string webSiteName)
		{
			InfragisticsSiteDetails details = new InfragisticsSiteDetails();

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_images"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_images");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_scripts"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_scripts");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_images2"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_images2");
			}

			if (IISHelper.ApplicationExistsIIS7(webSiteName, "ig_grid2_scripts2"))
			{
				IISHelper.DestroyApplicationIIS7(webSiteName, "ig_grid2_scripts2");
			}
			details.Grid2ImagesAppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_images");
			details.Grid2ScriptsAppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_scripts");
			details.Grid2Images2AppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_images2");
			details.Grid2Scripts2AppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_scripts2");

			return details;
		}

		/// <summary>
		/// IIS 5/6 counterpart of DestroyIGApplicationsIIS7, with the same paths built from
		/// baseLocation.
		/// </summary>
		public static InfragisticsSiteDetails DestroyIGApplicationsIIS5or6(string baseLocation, string webSiteName)
		{
			InfragisticsSiteDetails details = new InfragisticsSiteDetails();

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_images"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_images");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_scripts"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_scripts");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_images2"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_images2");
			}

			if (IISHelper.ApplicationExistsIIS5Or6(webSiteName, "ig_grid2_scripts2"))
			{
				IISHelper.DestroyApplicationIIS5Or6(webSiteName, "ig_grid2_scripts2");
			}

			details.Grid2ImagesAppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_images");
			details.Grid2ScriptsAppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_scripts");
			details.Grid2Images2AppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_images2");
			details.Grid2Scripts2AppPath = System.IO.Path.Combine(baseLocation, "ig_grid2_scripts2");

			return details;
		}

		/// <summary>
		/// Each of the four source folders is given as a path relative to whatever
		/// FilePublisherHelper resolves it against, and is copied into the application path of the
		/// same slot in siteDetails.
		/// </summary>
		public static void PublishIGFiles(InfragisticsSiteDetails siteDetails)
		{
			PublishFiles("Web\\Shared\\ig_grid2_images", siteDetails.Grid2ImagesAppPath);
			PublishFiles("Web\\Shared\\ig_grid2_scripts", siteDetails.Grid2ScriptsAppPath);
			PublishFiles("Web\\Shared\\ig_images2", siteDetails.Grid2Images2AppPath);
			PublishFiles("Web\\Shared\\ig_scripts2", siteDetails.Grid2Scripts2AppPath);
		}

		/// <summary>
		/// Deletes the four folders named in siteDetails, reversing PublishIGFiles.
		/// </summary>
		public static void UnpublishIGFiles(InfragisticsSiteDetails siteDetails)
		{
			UnpublishFiles(siteDetails.Grid2ImagesAppPath);
			UnpublishFiles(siteDetails.Grid2ScriptsAppPath);
			UnpublishFiles(siteDetails.Grid2Images2AppPath);
			UnpublishFiles(siteDetails.Grid2Scripts2AppPath);
		}

		/// <summary>
		/// Clears read-only and archive attributes on the destination and on the source path the
		/// publisher resolved from sourceRelativePath, then copies every file in that folder.
		/// </summary>
		static void PublishFiles(string sourceRelativePath, string destPath)
		{
			var filePublisher = new FilePublisherHelper(sourceRelativePath);
			filePublisher.DestinationPath = destPath;
			WindowsHelper.RemoveReadOnlyArchAttr(destPath);
			WindowsHelper.RemoveReadOnlyArchAttr(filePublisher.SourcePath);

			filePublisher.PublishAllFilesInFolder(false);
		}

		static void UnpublishFiles(string destPath)
		{
			WindowsHelper.RemoveFolder(destPath);
		}
	}
}
