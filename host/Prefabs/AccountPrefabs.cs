/*
 * Builds the login page's object tree: Register hands Page the path, the Login type, a sub-page
 * kind and LoginPage as the builder, and LoginPage then creates the named children and stores them
 * in Login's fields. The page has three boxes under it: login, register and forgot password. Field
 * makes each text input together with its placeholder label. The same UIInput objects go into each
 * box's InputLabelMoveupScript and also into one combined inputList.
 */
using System.Collections.Generic;
using UnityEngine;
using static Prefab;

/// <summary>The account's page: the login page with its register and find-password boxes.</summary>
public static class AccountPrefabs
{
    public static void Register()
    {
        Page("Login/LoginPage", typeof(Login), YXPageType.SubPage, LoginPage);
    }

    /// <summary>Login/LoginPage: the children and fields that Login looks up (some by name with GameObject.Find).</summary>
    static void LoginPage(GameObject go)
    {
        // The component is read, not added, so it must already be on go when Page calls this
        // builder.
        var p = go.GetComponent<Login>();
        Child(go, "SpriteTitleBg", typeof(UISprite));
        p.pageTitle = Label(go, "Title");
        p.backButton = Button(go, "Back");
        p.loadingObject = Child(go, "Loading", typeof(UILabel));
        p.loadingObject1 = Child(go, "Loading1", typeof(UILabel));
        p.tipDialog = Child(go, "Tip");
        Label(p.tipDialog, "LabelState");
        // The tip dialog is built with its state label and then hidden, so the page starts without
        // it.
        p.tipDialog.SetActive(false);
        p.mask = Child(go, "Mask");
        p.cha = Child(go, "Cha");

        var login = Child(go, "LoginBox");
        var user = Field(login, "SpriteUserNameBg", "LabelUserNameLoginPage", "请输入您的手机号");
        var pwd = Field(login, "LoginSpriteMimaBg", "LabelMimaLoginPage", "请输入您的密码");
        p.inputLabelMoveupScript = login.AddComponent<InputLabelMoveupScript>();
        // Only the two login fields go to this script; the register box gets its own script with
        // its three fields.
        p.inputLabelMoveupScript.inputs = new[] { user, pwd };
        p.loginButton = Button(login, "LoginBtn");
        p.registerButton = Button(login, "RegisterBtn");
        p.forgetPasswordButton = Button(login, "ForgetBtn");
        Button(login, "TextureQQLogin");
        Button(login, "TextureWXLogin");

        var register = Child(go, "RegisterBox");
        p.registerStatePage = Child(register, "RegisterState");
        var regUser = Field(p.registerStatePage, "RegisterSpriteUserNameBg", "LabelUserNameRegisterPage", "请输入您的手机号");
        var regPwd = Field(p.registerStatePage, "RegisterSpriteMimaBg", "LabelMimaRegisterPage", "请输入您的密码");
        var regCode = Field(p.registerStatePage, "SpriteYanzhenMaBg", "LabelYanzhenma", "请输入验证码");
        // The page keeps the code field's GameObject here, not its UIInput.
        p.registerInputYanzhenma = regCode.gameObject;
        register.AddComponent<InputLabelMoveupScript>().inputs = new[] { regUser, regPwd, regCode };
        p.registerSendYanzhenma = Button(p.registerStatePage, "SendCode");
        Label(p.registerSendYanzhenma, "LabelTime");
        p.registerResetBtn = Button(p.registerStatePage, "RegisterCommit");
        p.registerCancelBtn = Button(p.registerStatePage, "RegisterCancel");
        p.AppText = Button(p.registerStatePage, "AppTextBtn");
        Child(Child(p.AppText, "AppText"), "bg", typeof(BoxCollider));
        p.CheckBox = Button(p.registerStatePage, "CheckBox");
        Child(p.CheckBox, "select");
        p.afterRegisterSuccPage = Child(register, "RegisterSucc");
        p.userInfo = Button(p.afterRegisterSuccPage, "UserInfo");
        p.jump = Button(p.afterRegisterSuccPage, "Jump");

        var forget = Child(go, "ForgetPassWord");
        p.findPasswordInputUserName = Child(forget, "FindUserName");
        Label(p.findPasswordInputUserName, "UserNameFindPage");
        p.findPasswordPageYanzhenmaPanel = Child(forget, "CodePanel");
        var findCode = Field(p.findPasswordPageYanzhenmaPanel, "FindCode", "LabelFindCode", "请输入验证码");
        p.findPasswordInputYanzhenma = findCode.gameObject;
        p.findPasswordSendYanzhenma = Button(p.findPasswordPageYanzhenmaPanel, "FindSendCode");
        Label(p.findPasswordSendYanzhenma, "LabelTime");
        p.findPasswordPageCommitPasswordPanel = Child(forget, "PasswordPanel");
        p.findPasswordInputMima1 = Field(p.findPasswordPageCommitPasswordPanel, "Mima1", "LabelMima1", "请输入新密码").gameObject;
        p.findPasswordInputMima2 = Field(p.findPasswordPageCommitPasswordPanel, "Mima2", "LabelMima2", "请再次输入新密码").gameObject;
        p.findPasswordResetBtn = Button(forget, "FindCommit");
        Label(p.findPasswordResetBtn, "Label");
        p.findPasswordCancelBtn = Button(forget, "FindCancel");

        // The order is the user field, the three register fields, the find-password code, and the
        // login password last. Code that indexes inputList sees this order. The two new-password
        // fields of the find page are not in the list.
        p.inputList = new List<UIInput> { user, regUser, regPwd, regCode, findCode, pwd };
    }

    /// <summary>A text field whose child 0 is its placeholder label, named as the page reads it (GetLabelText).</summary>
    static UIInput Field(GameObject parent, string name, string label, string placeholder)
    {
        // The placeholder label is created before anything else under go, which makes it child 0.
        var go = Child(parent, name, typeof(BoxCollider));
        Label(go, label, placeholder);
        return go.AddComponent<UIInput>();
    }
}
