// Stand-in for the Facebook ID plug-in: only its namespace is used (`using FacebookID;`), so it holds one empty type.
namespace FacebookID
{
    public static class FacebookIDPlugin { }
}
