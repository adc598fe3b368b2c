-- The one schema of the service: the system tables (users, permissions, sessions, the system
-- company) and the company tables that the operations read. One PostgreSQL database may hold both.

-- Numeradores y boletas (issue 14)
CREATE TABLE numeradores (
    numerador varchar(20) NOT NULL,
    local varchar(20) NOT NULL,
    numero integer NOT NULL,
    PRIMARY KEY (numerador, local)
);
CREATE TABLE boletas (
    numero integer PRIMARY KEY,
    cliente varchar(20) NOT NULL,
    tecnico varchar(20) NOT NULL,
    fecha date NOT NULL,
    minutos integer NOT NULL,
    pendiente boolean NOT NULL,
    facturacion varchar(20) NOT NULL,
    contrato varchar(20) NOT NULL
);
