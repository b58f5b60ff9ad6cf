/// <summary>
/// Save controller for SavedData; fresh saves start with rateAskedLevel -1.
/// </summary>
public class SavedDataController : TORVEVIK.UnityToolkit.SavedDataController<SavedData>
{
    protected override void FillInitialData(SavedData initialData)
    {
        initialData.rateAskedLevel = -1;
    }
}
