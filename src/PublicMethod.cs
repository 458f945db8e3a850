/*
 * Joins the given strings in order with a StringBuilder; with no parts it returns an empty string.
 */
using System.Text;

public static class PublicMethod {

    public static string StringBuild(params string[] parts) {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < parts.Length; i++) { builder.Append(parts[i]); }
        return builder.ToString();
    }
}
