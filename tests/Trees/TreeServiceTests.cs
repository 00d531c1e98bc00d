/*
 * Feeds DecisionTreeService a hand-written tree list. The test checks a tree without a library, a
 * draft flag given as 1, a nested answer, and entries after one that fails. When parsing fails,
 * the callback gets the whole body, and the list keeps only the trees before the failure.
 */
using System.Linq;
using ObvaTec.Common.Services.NetServices;
using ObvaTec.Tests.Common;
using Xunit;

namespace ObvaTec.Tests.Trees
{
	public class TreeServiceTests : CommonTest
	{
		[Fact]
		public void ATreeWithoutItsLibraryHasNoZip_AMalformedTreeIsReportedAndEndsTheListThere()
		{
			CommonKit.Boot();
			string reported = null;
			const string json = "{\"trees\":[" +
				"{\"name\":\"Bare\",\"draft\":0,\"decisionTree\":{\"question\":{\"text\":\"Done\",\"title\":\"T\",\"answers\":[]}}}," +
				"{\"name\":\"Empty\",\"draft\":1,\"library\":{},\"decisionTree\":{\"question\":{\"text\":\"Q\",\"title\":\"T\",\"answers\":[" +
					"{\"name\":\"A\",\"color\":\"#000000\",\"question\":{\"text\":\"Deep\",\"title\":\"T\",\"answers\":[]}}]}}}," +
				"{\"name\":\"NoDraftFlag\"}," +
				"{\"name\":\"After\",\"draft\":0}]}";

			var trees = new DecisionTreeService().DeserializeDecisionTreeList(json, body => reported = body).trees;

			// Only the first two entries survive, and parsing stops before the third.
			Assert.Equal(new[] { "Bare", "Empty" }, trees.Select(t => t.name));
			// The tree with no library key gets an empty zip, while the one with an empty library
			// object gets null.
			Assert.Equal("", trees[0].library.zip);
			Assert.Null(trees[1].library.zip);
			// A draft of 1 reads as true.
			Assert.True(trees[1].draft);
			Assert.Equal("Deep", trees[1].decisionTree.question.answers.Single().question.text);
			Assert.Equal(json, reported);
		}
	}
}
