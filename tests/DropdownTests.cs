using System.Reflection;
using TMPro;
using UnityEngine;
using Xunit;

public class DropdownTests
{
    [Fact]
    public void ButtonShowsBothValuesOrAsksForASelection()
    {
        Engine.Clear();
        var sample = new GameObject("Dropdowns").AddComponent<DropdownSample>();
        var text = sample.gameObject.AddComponent<TextMeshProUGUI>();
        var plain = sample.gameObject.AddComponent<TMP_Dropdown>();
        var placeholder = sample.gameObject.AddComponent<TMP_Dropdown>();
        foreach (var (field, value) in new (string, object)[] { ("text", text), ("dropdownWithoutPlaceholder", plain), ("dropdownWithPlaceholder", placeholder) })
            typeof(DropdownSample).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(sample, value);

        plain.value = 2;
        placeholder.value = 1;
        sample.OnButtonClick();
        Assert.Equal("Selected values:\n2 - 1", text.text);

        placeholder.value = -1;
        sample.OnButtonClick();
        Assert.Equal("Error: Please make a selection", text.text);
    }
}
