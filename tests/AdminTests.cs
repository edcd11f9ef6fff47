using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// ServerKiiInitialize's backend checks started from the host (--admin), and the Triangulator.
public class AdminTests
{
	/// <summary>
	/// Runs the game as one player with --admin on the given data folder and returns what it
	/// printed. The default script waits a second and quits.
	/// </summary>
	static string Admin(string data, string script = "wait 1\nquit\n")
	{
		return GameRun.Script(script, data, 1, "--admin");
	}

	[Fact]
	public void AdminSceneSetsUpTheBackendAndAPlayerCannotDropOrOverwriteItsBuckets()
	{
		// A new data folder, so the admin signs up as the first user, user00001.
		string output = Admin(GameRun.NewDataFolder());
		Assert.Contains("Registered User URI : user00001\n", output);
		// Both entries must run in this order, one right after the other, with no arguments.
		Assert.Contains("server code addSystemTopics null by user00001\nserver code updateAcl null by user00001", KiiCloud.FormatServerCodeCalls());
		// Every attempt by the player must fail. store_records is not there at all, so it gives
		// not-found instead of access denied.
		foreach (string line in new[] { "topics added", "Acl updated : ",
			"Failed to delete mydata muahahaha: KiiCorp.Cloud.Storage.CloudException: Forbidden: BUCKET_ACCESS_DENIED mydata",
			"Failed to delete notifications muahahaha: KiiCorp.Cloud.Storage.CloudException: Forbidden: BUCKET_ACCESS_DENIED notifications",
			"Failed to delete store_records muahahaha: KiiCorp.Cloud.Storage.NotFoundException: Requested entity not found: BUCKET_NOT_FOUND store_records",
			"Failed writing my data: KiiCorp.Cloud.Storage.CloudException: Forbidden: WRONG_TOKEN the user may not write mydata/user00001",
			"Failed writing notifications : KiiCorp.Cloud.Storage.CloudException: Forbidden: WRONG_TOKEN the user may not write notifications/user00001",
			"====User data====\nname: Player\nexp: 0\nmoney: 1000\n", "====User notifications====\nnotifications: []\n" })
			Assert.Contains(line, output);
		// Nothing the player tried may have got through.
		Assert.DoesNotContain("Evil", output);
		Assert.DoesNotContain("Successfully", output);
	}

	[Fact]
	public void AReturningAdminLogsInWithItsTokenAndAnUnknownTokenStopsTheChecks()
	{
		string data = GameRun.NewDataFolder();
		// The first run signs up. The second run on the same folder logs in with the token kept
		// there.
		Admin(data);
		string again = Admin(data);
		Assert.Contains("Logged User URI : user00001\ntopics added\nAcl updated : ", again);
		Assert.Contains("====User data====", again);

		// With kii-cloud.json gone, the token kept in the folder is unknown to the cloud, so login
		// is refused.
		File.Delete(Path.Combine(data, "kii-cloud.json"));
		string unknown = Admin(data);
		Assert.Contains("##### Failed to login + KiiCorp.Cloud.Storage.UnauthorizedException: Unauthorized: invalid access token", unknown);
		Assert.DoesNotContain("topics added", unknown);
		// Only this run's calls are logged, and a refused login stops before any server code.
		Assert.Empty(KiiCloud.ServerCodeCalls);
	}

	// Each winding of a convex and a concave polygon gives n-2 clockwise triangles covering its area.
	[Fact]
	public void TriangulatorSplitsConvexAndConcavePolygonsOfEitherWinding()
	{
		// The square gives 2 triangles (6 indices). The notched polygon has 5 points, so it gives
		// 3 triangles (9 indices). (2,1) is its reflex corner.
		var square = new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(0, 2) };
		var notched = new List<Vector2> { new Vector2(0, 0), new Vector2(4, 0), new Vector2(4, 4), new Vector2(2, 1), new Vector2(0, 4) };
		foreach (List<Vector2> ccw in new[] { square, notched })
			foreach (List<Vector2> points in new[] { ccw, Enumerable.Reverse(ccw).ToList() })
			{
				int[] t = new Triangulator(points).Triangulate();
				Assert.Equal((points.Count - 2) * 3, t.Length);
				float sum = 0f;
				for (int i = 0; i < t.Length; i += 3)
				{
					float area = Triangulator.Area(new List<Vector2> { points[t[i]], points[t[i + 1]], points[t[i + 2]] });
					Assert.True(area < 0f);
					sum -= area;
				}
				// Checked to 3 decimal places, since the triangle areas are float sums.
				Assert.Equal(Math.Abs(Triangulator.Area(points)), sum, 3);
			}
	}
}
