-- Stand-in: the users that the sign-in stand-in (SignInHandler.cs) reads, in place of the
-- application's sign-in service. ExchangesAllowed holds exchange names separated by commas.
CREATE TABLE Users (
    UserId INTEGER PRIMARY KEY,
    GroupId INTEGER NOT NULL,
    UserCode TEXT NOT NULL UNIQUE,
    ExchangesAllowed TEXT NOT NULL,
    ManagerVersion TEXT NOT NULL DEFAULT '',
    UserReportProduct TEXT NOT NULL DEFAULT 'ALL'
);
