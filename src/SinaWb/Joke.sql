CREATE TABLE [user] (
    name VarChar(30),
    nick VarChar(30),
    tag VarChar(30),
    location VarChar(30)
)
GO
CREATE PROCEDURE ad_user
    @name VarChar(30),
    @nick VarChar(30),
    @tag VarChar(30),
    @location VarChar(30)
AS
INSERT INTO [user] (name, nick, tag, location) VALUES (@name, @nick, @tag, @location)
GO
