-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Usuarios, empresas y permisos (issue 3)
-- Application users with their password, active flag and the database login they connect with.
CREATE TABLE usuarios (
    usuario varchar(50) PRIMARY KEY,
    contrasena varchar(100) NOT NULL,
    activo boolean NOT NULL DEFAULT true,
    usuariobd varchar(50) NOT NULL,
    contrasenabd varchar(100) NOT NULL
);
-- The companies: each is the name of an ODBC data source.
CREATE TABLE empresas (
    empresa varchar(50) PRIMARY KEY
);
CREATE TABLE usuariosempresas (
    usuario varchar(50) NOT NULL,
    empresa varchar(50) NOT NULL,
    PRIMARY KEY (usuario, empresa)
);
-- What each user may do: entity and action as the operations name them (e.g. SaldoContable, Visualizacion).
CREATE TABLE permisos (
    usuario varchar(50) NOT NULL,
    entidad varchar(50) NOT NULL,
    accion varchar(50) NOT NULL,
    PRIMARY KEY (usuario, entidad, accion)
);
CREATE TABLE sesiones (
    idsesion serial PRIMARY KEY,
    usuario varchar(50) NOT NULL,
    descripcion varchar(100),
    inicio timestamp NOT NULL,
    fin timestamp,
    descripcionfin varchar(100)
);
-- One row: the system company.
CREATE TABLE empresasistema (
    empresa varchar(50) PRIMARY KEY
);
