// Payload of FacebookEvent.LOGIN_COMPLETE. The callers read nothing from it yet.
public class FacebookLoginData {
}
