-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Saldos contables (issue 4)
-- A balance is (credito - debito) * signo of the rubro: signo -1 for accounts that grow with debits.
CREATE TABLE rubros (rubro varchar(20) PRIMARY KEY, nombre varchar(100), signo smallint NOT NULL DEFAULT 1);
CREATE TABLE codigos (codigo varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE grupos_codigos (grupo varchar(20), codigo varchar(20), PRIMARY KEY (grupo, codigo));
CREATE TABLE vistas_roles (vista varchar(20), rol varchar(20), codigo varchar(20), PRIMARY KEY (vista, rol, codigo));
CREATE TABLE bases (base varchar(20) PRIMARY KEY, nombre varchar(100));
CREATE TABLE bases_rubros (base varchar(20), rubro varchar(20), PRIMARY KEY (base, rubro));
CREATE TABLE contabilidades (contabilidad varchar(20) PRIMARY KEY, nombre varchar(100), moneda int NOT NULL);
CREATE TABLE movimientos_contables (numero serial PRIMARY KEY, asiento int NOT NULL, fecha date NOT NULL,
    rubro varchar(20) NOT NULL, codigo varchar(20) NOT NULL, contabilidad varchar(20) NOT NULL,
    debito numeric(18,2) NOT NULL DEFAULT 0, credito numeric(18,2) NOT NULL DEFAULT 0, concepto varchar(100));
