/*
 * A test that loads the same image URL twice through the asset cache controller and logs markers,
 * so the logs show whether the second load reached the server.
 */
using System;
using TaldeVex.Core.Controller;
using TaldeVex.Core.Tools;
using TaldeVex.Domain.Model;
using UnityEngine;

namespace TaldeVex.Core.Test
{
    public class AssetCacheControllerTest : BaseTest
    {
        public override TestResult Execute()
        {
            TestResult result = Execute1();

            return TestResult.PASSED;
        }


        private TestResult Execute1()
        {
            AssetCacheController assetCacheController = ControllerRepository.GetAssetCacheControllerInstance();
            String imageUrl = "http://images.example/2012/01/az7.jpg?w=220&h=300";
			CoreLogger.LogError ("**************************", "trying to load first time ");
            // Loading twice is the whole check: the second call should be served from the cache,
            // which only the logs can reveal, since the method returns PASSED either way.
            Asset asset = assetCacheController.LoadFromResourceOrCacheOrDownload(imageUrl, AssetType.IMAGE);
			CoreLogger.LogError ("**************************", "loaded first time should have connected to the server asset = "+asset.AsTexture2D().GetNativeTextureID());
			CoreLogger.LogError ("**************************", "trying to load second time. Should not connet to the server ");
			assetCacheController.LoadFromResourceOrCacheOrDownload(imageUrl, AssetType.IMAGE);
			// This reads the texture ID of the first asset again, because the second call's return
			// value is not kept.
			CoreLogger.LogError ("**************************", "loaded second time time should not have connected to the server asset = "+asset.AsTexture2D().GetNativeTextureID());


            return TestResult.PASSED;
        }
    }
}
