// An HTTP request, handed to an HttpListener when it ends. Nothing in the game loads over HTTP,
// so it holds nothing yet.
public class HttpLoader
{
}
