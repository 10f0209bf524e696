/*
 * Sets both dropdowns and clicks ShowSelection for the two-value line, then sets the second
 * dropdown to -1 and expects the error line instead.
 */
using Xunit;

public class DropdownTests
{
    [Fact]
    public void ButtonShowsBothValuesOrAsksForASelection()
    {
        var g = new Game();
        g.level.dropdowns[0].value = 2;
        g.level.dropdowns[1].value = 1;
        g.Step("click=ShowSelection");
        Assert.Equal("Selected values:\n2 - 1", g.level.selectionText.text);

        g.level.dropdowns[1].value = -1;
        g.Step("click=ShowSelection");
        Assert.Equal("Error: Please make a selection", g.level.selectionText.text);
    }
}
