using Xunit;

public class ExtensionsTests
{
	[Theory]
	[InlineData(2.3f, 2.5f)]
	[InlineData(2.1f, 2f)]
	[InlineData(2.8f, 3f)]
	[InlineData(2.6f, 2.5f)]
	[InlineData(2.5f, 2.5f)]
	public void RoundToPointSnapsToTheGridOfHalves(float value, float expected)
	{
		Assert.Equal(expected, value.RoundToPoint(0.5f), 3);
	}

	// Above the snap point the value goes to the nearer of it and the next whole number.
	[Theory]
	[InlineData(2.5f, 0.25f, 2.25f)]
	[InlineData(2.7f, 0.25f, 3f)]
	[InlineData(2.1f, 1f, 2f)]
	public void RoundToPointSnapsToTheNearerNeighbourOfOtherGrids(float value, float p, float expected)
	{
		Assert.Equal(expected, value.RoundToPoint(p), 3);
	}

	[Fact]
	public void EffectNameBecomesItsFsmEvent()
	{
		Assert.Equal("OPEN DOOR", "open_door".SnakeCaseToUpperCase());
		Assert.Equal(string.Empty, ((string)null).SnakeCaseToUpperCase());
	}
}
