/// <summary>
/// Plain fields for one feed entry; both strings start empty, not null.
/// </summary>
public class FeedData
{
    public int id;
    public string type = string.Empty;
    public int visible;
    public string text = string.Empty;
    public int priority;
}
