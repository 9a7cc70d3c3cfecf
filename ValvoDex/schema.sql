-- ValvoDex schema for PostgreSQL (stands in for SQL Server). Times are UTC.
-- Safe to run on a database that already holds it.

CREATE TABLE IF NOT EXISTS People (
	PeopleID serial PRIMARY KEY,
	Name text NOT NULL DEFAULT '',
	Email text NOT NULL UNIQUE,
	Password text NOT NULL DEFAULT '',
	Sig text NOT NULL DEFAULT '',
	Loc text NOT NULL DEFAULT '',
	DOB text NOT NULL DEFAULT '',
	AIM text NOT NULL DEFAULT '',
	ICQ text NOT NULL DEFAULT '',
	YahooMessenger text NOT NULL DEFAULT '',
	MSNMessenger text NOT NULL DEFAULT '',
	Web text NOT NULL DEFAULT '',
	List boolean NOT NULL DEFAULT false,
	PlainText boolean NOT NULL DEFAULT false,
	ShowDetail boolean NOT NULL DEFAULT true,
	TimeZone double precision NOT NULL DEFAULT 0,
	DaylightSavings boolean NOT NULL DEFAULT false,
	QuotaPosts integer NOT NULL DEFAULT 0,
	QuotaDays integer NOT NULL DEFAULT 0,
	PicApprove boolean NOT NULL DEFAULT false,
	Photo boolean NOT NULL DEFAULT false,
	AuthorizationKey uuid NOT NULL,
	LastTime timestamp NOT NULL,
	AvatarID integer NOT NULL DEFAULT 0,
	HideVanity boolean NOT NULL DEFAULT false,
	MemberApprove boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS Roles (
	RoleID serial PRIMARY KEY,
	Role text NOT NULL UNIQUE
);

INSERT INTO Roles (Role) VALUES ('Admin'), ('Moderator') ON CONFLICT (Role) DO NOTHING;

CREATE TABLE IF NOT EXISTS PeopleRoles (
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	RoleID integer NOT NULL REFERENCES Roles ON DELETE CASCADE,
	PRIMARY KEY (PeopleID, RoleID)
);

CREATE TABLE IF NOT EXISTS EmailBans (
	Email text PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS Points (
	PointID serial PRIMARY KEY,
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	Points integer NOT NULL,
	PointTime timestamp NOT NULL
);

CREATE TABLE IF NOT EXISTS ForumCategories (
	ForumCategoryID serial PRIMARY KEY,
	Name text NOT NULL,
	ListOrder integer NOT NULL DEFAULT 0
);

-- ForumCategoryID 0 is a forum with no category.
CREATE TABLE IF NOT EXISTS Forums (
	ForumID serial PRIMARY KEY,
	Title text NOT NULL,
	Des text NOT NULL DEFAULT '',
	OnOffStatus boolean NOT NULL DEFAULT true,
	ForumCategoryID integer NOT NULL DEFAULT 0,
	LastPostTime timestamp NOT NULL,
	LastPostName text NOT NULL DEFAULT '',
	Archive boolean NOT NULL DEFAULT false,
	ListOrder integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS ForumPrivateRoles (
	ForumID integer NOT NULL REFERENCES Forums ON DELETE CASCADE,
	RoleID integer NOT NULL REFERENCES Roles ON DELETE CASCADE,
	PRIMARY KEY (ForumID, RoleID)
);

CREATE TABLE IF NOT EXISTS ForumPostRoles (
	ForumID integer NOT NULL REFERENCES Forums ON DELETE CASCADE,
	RoleID integer NOT NULL REFERENCES Roles ON DELETE CASCADE,
	PRIMARY KEY (ForumID, RoleID)
);

CREATE TABLE IF NOT EXISTS ForumReadTimes (
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	ForumID integer NOT NULL REFERENCES Forums ON DELETE CASCADE,
	ReadTime timestamp NOT NULL,
	PRIMARY KEY (PeopleID, ForumID)
);

CREATE TABLE IF NOT EXISTS Topics (
	TopicID serial PRIMARY KEY,
	ForumID integer NOT NULL REFERENCES Forums ON DELETE CASCADE,
	Title text NOT NULL,
	Replies integer NOT NULL DEFAULT 0,
	Views integer NOT NULL DEFAULT 0,
	LastPostTime timestamp NOT NULL,
	LastPostName text NOT NULL DEFAULT '',
	Pinned boolean NOT NULL DEFAULT false,
	Closed boolean NOT NULL DEFAULT false
);

-- PeopleID is kept when a member is deleted, so old posts stay with their names.
CREATE TABLE IF NOT EXISTS Posts (
	PostID serial PRIMARY KEY,
	TopicID integer NOT NULL REFERENCES Topics ON DELETE CASCADE,
	PostTime timestamp NOT NULL,
	IP text NOT NULL DEFAULT '',
	Name text NOT NULL DEFAULT '',
	PeopleID integer NOT NULL DEFAULT 0,
	FullText text NOT NULL,
	ShowSig boolean NOT NULL DEFAULT false,
	FirstInTopic boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS Notify (
	TopicID integer NOT NULL REFERENCES Topics ON DELETE CASCADE,
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	PRIMARY KEY (TopicID, PeopleID)
);

CREATE TABLE IF NOT EXISTS Favorites (
	TopicID integer NOT NULL REFERENCES Topics ON DELETE CASCADE,
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	PRIMARY KEY (TopicID, PeopleID)
);

CREATE TABLE IF NOT EXISTS Friends (
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	FriendPeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	PRIMARY KEY (PeopleID, FriendPeopleID)
);

CREATE TABLE IF NOT EXISTS PrivateMessages (
	PrivateMessageID serial PRIMARY KEY,
	ToPeopleID integer NOT NULL,
	FromPeopleID integer NOT NULL,
	Subject text NOT NULL DEFAULT '',
	PostTime timestamp NOT NULL,
	FullText text NOT NULL DEFAULT '',
	IsRead boolean NOT NULL DEFAULT false,
	Deleted boolean NOT NULL DEFAULT false
);

-- PeopleID 0 is a visitor who is not signed in.
CREATE TABLE IF NOT EXISTS OnlineUsers (
	SessionID uuid PRIMARY KEY,
	PeopleID integer NOT NULL DEFAULT 0,
	LastTime timestamp NOT NULL
);

CREATE TABLE IF NOT EXISTS Avatars (
	AvatarID serial PRIMARY KEY,
	Approved boolean NOT NULL DEFAULT false,
	ImageFileName text NOT NULL DEFAULT ''
);

CREATE TABLE IF NOT EXISTS PeopleAvatars (
	PeopleID integer NOT NULL REFERENCES People ON DELETE CASCADE,
	AvatarID integer NOT NULL REFERENCES Avatars ON DELETE CASCADE,
	PRIMARY KEY (PeopleID, AvatarID)
);

CREATE TABLE IF NOT EXISTS Emoticons (
	EmoticonID serial PRIMARY KEY,
	TextVersion text NOT NULL,
	ImageFileName text NOT NULL DEFAULT ''
);
