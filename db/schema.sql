-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Stock físico (issue 5)
CREATE TABLE estados (
    estado varchar(10) PRIMARY KEY,
    nombre varchar(60),
    abiertopordeposito boolean NOT NULL DEFAULT false
);
CREATE TABLE largosfamilia (
    familia integer NOT NULL,
    grupo integer NOT NULL,
    subgrupo integer NOT NULL
);
CREATE TABLE articulos (
    articulo varchar(20) PRIMARY KEY,
    nombre varchar(60),
    familia varchar(20)
);
CREATE TABLE articulosalternativos (
    alternativo varchar(30),
    articulo varchar(20),
    PRIMARY KEY (alternativo, articulo)
);
CREATE TABLE depositos (
    deposito varchar(10) PRIMARY KEY,
    nombre varchar(60)
);
CREATE TABLE partidas (
    articulo varchar(20),
    partida varchar(20),
    descripcion varchar(60),
    vencimiento date,
    PRIMARY KEY (articulo, partida)
);
CREATE TABLE movimientosstock (
    id serial PRIMARY KEY,
    fecha date NOT NULL,
    estado varchar(10) NOT NULL,
    articulo varchar(20) NOT NULL,
    deposito varchar(10) NOT NULL DEFAULT '',
    partida varchar(20) NOT NULL DEFAULT '',
    entrada numeric(18,4) NOT NULL DEFAULT 0,
    salida numeric(18,4) NOT NULL DEFAULT 0
);
CREATE TABLE cierresstock (
    estado varchar(10),
    deposito varchar(10) DEFAULT '',
    fecha date,
    PRIMARY KEY (estado, deposito, fecha)
);
